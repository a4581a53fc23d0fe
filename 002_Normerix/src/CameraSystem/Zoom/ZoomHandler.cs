/*
 * Drives zoom by combining an input source, a smoothing strategy and an applier, and publishes
 * each resulting value through ValueChanged. OnLateUpdate must be called every frame for player
 * input to take effect: it reads the delta, lets the strategy ease toward its clamped target, and
 * applies the result. Direct sets, and the DOTween overloads that interpolate from the current
 * value, all go through SetValueInternaly, which also snaps the strategy so that later per-frame
 * easing starts from the set value instead of jumping back.
 */
using System;
using DG.Tweening;

namespace CameraSystem.Zoom
{
    public class ZoomHandler
    {
        private float _value;
        private readonly ZoomConfig _config;
        private readonly IZoomInput _input;
        private readonly IZoomStrategy _strategy;
        private readonly IZoomApplier _applier;

        public event Action<float> ValueChanged;

        public float Value
        {
            get => _value;
            set => SetValueInternaly(value);
        }

        public ZoomHandler(ZoomConfig config, IZoomInput input, IZoomStrategy strategy, IZoomApplier applier)
        {
            _config = config;
            _input = input;
            _strategy = strategy;
            _applier = applier;
        }

        private void SetValueInternaly(float value)
        {
            _value = value;
            _strategy.SetZoom(_value);
            _applier.Apply(_value);
            ValueChanged?.Invoke(_value);
        }

        public void Minimize() => SetValueInternaly(_config.Min);
        public void Maximize() => SetValueInternaly(_config.Max);
        public void Reset() => SetValueInternaly(_config.InitValue);
        public void OnLateUpdate()
        {
            float delta = _input.GetDelta();
            float zoom = _strategy.ZoomBy(delta);
            _applier.Apply(zoom);
            // Stored after applying, so Value holds the smoothed value that was shown, not the
            // strategy's target.
            _value = zoom;
            ValueChanged?.Invoke(_value);
        }

        public Tween Set(float value, float duration)
            => DOVirtual.Float(_value, value, duration, SetValueInternaly);

        public Tween Reset(float duration)
            => DOVirtual.Float(_value, _config.InitValue, duration, SetValueInternaly);

        public Tween Minimize(float duration)
            => DOVirtual.Float(_value, _config.Min, duration, SetValueInternaly);

        public Tween Maximize(float duration)
            => DOVirtual.Float(_value, _config.Max, duration, SetValueInternaly);
    }
}
