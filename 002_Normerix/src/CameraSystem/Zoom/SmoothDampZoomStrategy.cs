using UnityEngine;

namespace CameraSystem.Zoom
{
    public class SmoothDampZoomStrategy : IZoomStrategy
    {
        private readonly ZoomConfig _config;
        private float _targetValue;
        private float _currentValue;
        private float _velocity;

        public SmoothDampZoomStrategy(ZoomConfig config)
        {
            _config = config;
            _targetValue = config.InitValue;
            _currentValue = config.InitValue;
        }

        public float ZoomBy(float delta)
        {
            // Only the target is clamped to Min..Max; the current value eases toward it. A positive
            // delta narrows the field of view, e.g. Speed 10, delta 1 at target 55 gives 45.
            _targetValue = Mathf.Clamp(_targetValue - (delta * _config.Speed), _config.Min, _config.Max);
            _currentValue = Mathf.SmoothDamp(_currentValue, _targetValue, ref _velocity, _config.Smoothness);

            return _currentValue;
        }

        /// <summary>
        /// Jumps with no easing and clears velocity so the next ZoomBy starts at rest; the value is
        /// not clamped.
        /// </summary>
        public void SetZoom(float value)
        {
            _targetValue = value;
            _currentValue = value;
            _velocity = 0;
        }
    }
}
