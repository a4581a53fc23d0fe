// Stand-in for Unity's coroutines and yield instructions (engine not shipped), run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A yield instruction that waits while <see cref="keepWaiting"/> is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) => _predicate = predicate;

        public override bool keepWaiting => !_predicate();
    }

    internal enum CoroutineWait { Frame, EndOfFrame }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> _running = new();

        private readonly MonoBehaviour _owner;
        internal readonly IEnumerator Routine;
        private int _resumeFrame;
        private float _resumeTime = float.NegativeInfinity;
        private CoroutineWait _waitKind;
        private Func<bool> _waitWhile;
        private Coroutine _nested;
        private Coroutine _parent;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _running.Add(this);
        }

        internal bool IsFinished { get; private set; }

        internal void Stop()
        {
            if (IsFinished)
                return;
            IsFinished = true;
            _running.Remove(this);
            _owner?.Coroutines.Remove(this);
            _nested?.Stop();
        }

        private bool Ready(CoroutineWait kind)
        {
            if (IsFinished || kind != _waitKind || Time.frameCount < _resumeFrame || Time.time < _resumeTime)
                return false;
            if (_nested != null)
            {
                if (!_nested.IsFinished)
                    return false;
                _nested = null;
            }
            if (_waitWhile != null)
            {
                if (_waitWhile())
                    return false;
                _waitWhile = null;
            }
            return true;
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            bool moved;
            try
            {
                moved = Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, _owner);
                moved = false;
            }
            if (!moved || IsFinished)
            {
                Stop();
                // As in Unity, a coroutine waiting on this one goes on in the same frame.
                if (_parent is { } parent && parent._nested == this && parent.Ready(parent._waitKind))
                    parent.Step();
                return;
            }
            _waitKind = CoroutineWait.Frame;
            _resumeFrame = Time.frameCount + 1;
            _resumeTime = float.NegativeInfinity;
            switch (Routine.Current)
            {
                case WaitForSeconds w:
                    _resumeTime = Time.time + w.Seconds;
                    break;
                case WaitForEndOfFrame:
                    _waitKind = CoroutineWait.EndOfFrame;
                    _resumeFrame = Time.frameCount;
                    break;
                case Coroutine c:
                    _nested = c;
                    c._parent = this;
                    break;
                case AsyncOperation op:
                    _waitWhile = () => !op.isDone;
                    _resumeFrame = Time.frameCount;
                    break;
                case CustomYieldInstruction custom:
                    _waitWhile = () => custom.keepWaiting;
                    _resumeFrame = Time.frameCount;
                    break;
                case IEnumerator inner:
                    _nested = new Coroutine(_owner, inner);
                    _nested.Step();
                    _nested._parent = this;
                    _resumeFrame = Time.frameCount;
                    break;
            }
        }

        internal static void RunPending(CoroutineWait kind)
        {
            foreach (var c in _running.ToArray())
            {
                if (c.Ready(kind))
                    c.Step();
            }
        }

        internal static void ResetAll() => _running.Clear();
    }
}
