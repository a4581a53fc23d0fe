// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening, package not served).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Chained settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.EaseType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.Loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return null;
            t.LoopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.Delay = Mathf.Max(0f, delay);
            return t;
        }

        /// <summary>With <paramref name="isIndependentUpdate"/> the tween runs on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>The target that DOKill and DOTween.Kill look for.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.Target = target;
            return t;
        }

        /// <summary>Kills the tween when <paramref name="gameObject"/> is destroyed.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            if (t == null) return null;
            t.Link = gameObject;
            t.HasLink = gameObject is not null;
            return t;
        }

        /// <summary>Sets the callback fired when the tween completes (replaces any previous one).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>Color tweens: start from the current color with alpha <paramref name="fromAlphaValue"/>.</summary>
        public static TweenerCore<Color> From(this TweenerCore<Color> t, float fromAlphaValue, bool setImmediately = true)
        {
            var c = t.Getter();
            c.a = fromAlphaValue;
            return t.From(c, setImmediately);
        }
    }

    /// <summary>Control of a running tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Kills the tween (completing it first with <paramref name="complete"/>); fires onKill.</summary>
        public static void Kill(this Tween t, bool complete = false) => TweenManager.Kill(t, complete);

        /// <summary>Sends the tween to its end at once, firing onComplete (no effect on infinite loops).</summary>
        public static void Complete(this Tween t) => TweenManager.Complete(t);

        /// <summary>True until the tween is killed.</summary>
        public static bool IsActive(this Tween t) => t != null && t.Active;

        /// <summary>True once the tween has reached its end (all loops).</summary>
        public static bool IsComplete(this Tween t) => t != null && t.Completed;

        /// <summary>A coroutine yield that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTweenCompletion(t);

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForTweenCompletion(Tween tween) => _tween = tween;

            public override bool keepWaiting => _tween != null && _tween.Active && !_tween.Completed;
        }
    }
}
