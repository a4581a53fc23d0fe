// Stand-in for DOTween's Sequence (DG.Tweening, package not served): nested tweens and callbacks on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Plays nested tweens and callbacks at fixed times of its own timeline. Nested tweens leave the
    /// global update and are moved by the sequence; a Restart loop rewinds them, a Yoyo loop plays them
    /// backwards.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public double Start;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new();
        private double _duration;
        private double _lastStart;
        /// <summary>Timeline position rendered last in this loop; -1 before the first render of a loop.</summary>
        private double _previous = -1;

        internal Sequence() => EaseType = Ease.Linear;

        internal override double Duration => _duration;

        /// <summary>Adds <paramref name="t"/> at the end of the sequence.</summary>
        public Sequence Append(Tween t) => InsertAt(_duration, t);

        /// <summary>Adds <paramref name="t"/> at the start time of the last thing added.</summary>
        public Sequence Join(Tween t) => InsertAt(_lastStart, t);

        /// <summary>Adds <paramref name="t"/> at <paramref name="atPosition"/> seconds.</summary>
        public Sequence Insert(float atPosition, Tween t) => InsertAt(atPosition, t);

        /// <summary>Adds a callback at the end.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            _lastStart = _duration;
            _items.Add(new Item { Start = _duration, Callback = callback });
            return this;
        }

        private Sequence InsertAt(double at, Tween t)
        {
            if (t == null || !t.Active || t.Parent != null)
                return this;
            TweenManager.Remove(t);
            t.Parent = this;
            if (t.Loops < 0)
                t.Loops = 1; // infinite loops are only allowed on the root
            _items.Add(new Item { Start = at, Tween = t });
            _lastStart = at;
            _duration = Math.Max(_duration, at + t.Delay + t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void BeginLoop(int loop)
        {
            if (LoopType == LoopType.Yoyo)
                return;
            // Restart / Incremental: put every nested tween back to its start, last added first.
            for (var i = _items.Count - 1; i >= 0; i--)
            {
                var t = _items[i].Tween;
                if (t != null && t.Started && t.Active)
                    t.Goto(0);
            }
            _previous = -1;
        }

        internal override void Render(double position, int loop)
        {
            var p = position;
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
                p = _duration - p;
            if (EaseType != Ease.Linear && _duration > 0)
                p = _duration * EaseManager.Evaluate(EaseType, (float)(p / _duration));

            var previous = _previous;
            var forward = p >= previous;
            _previous = p;
            for (var n = 0; n < _items.Count && Active; n++)
            {
                var item = _items[forward ? n : _items.Count - 1 - n];
                if (item.Callback != null)
                {
                    var crossed = forward
                        ? item.Start > previous && item.Start <= p
                        : item.Start < previous && item.Start >= p;
                    if (crossed)
                        item.Callback();
                    continue;
                }
                var t = item.Tween;
                if (!t.Active)
                    continue;
                var local = p - item.Start - t.Delay;
                if (local < 0)
                {
                    // Not reached yet (or moved back before it): leave it at its start if it has run.
                    if (t.Started && t.Elapsed > 0)
                        t.Goto(0);
                    continue;
                }
                local = Math.Min(local, t.FullDuration);
                if (t.Started && local == t.Elapsed && (local > 0 || previous >= 0))
                    continue;
                t.Goto(local);
            }
        }

        internal override bool HasTarget(object target)
        {
            if (base.HasTarget(target))
                return true;
            foreach (var item in _items)
                if (item.Tween != null && item.Tween.HasTarget(target))
                    return true;
            return false;
        }

        internal override void MarkKilled()
        {
            if (!Active)
                return;
            base.MarkKilled();
            foreach (var item in _items)
                item.Tween?.MarkKilled();
        }
    }
}
