// Stand-in for UnityHFSM's states (package not served): StateBase, ActionState, State, CoState.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityHFSM
{
    /// <summary>What a state sees of the machine that runs it.</summary>
    public interface IStateMachine
    {
        /// <summary>A state that needs exit time calls this when it may be left: a pending transition happens now.</summary>
        void StateCanExit();
    }

    public interface IActionable<TEvent>
    {
        void OnAction(TEvent trigger);
    }

    /// <summary>An empty state; with needsExitTime a requested transition waits for fsm.StateCanExit().</summary>
    public class StateBase<TStateId>
    {
        public bool needsExitTime;
        public TStateId name;
        public IStateMachine fsm;

        public StateBase(bool needsExitTime)
        {
            this.needsExitTime = needsExitTime;
        }

        public virtual void Init() { }

        public virtual void OnEnter() { }

        public virtual void OnLogic() { }

        public virtual void OnExit() { }

        /// <summary>Called when a transition out is requested while the state needs exit time.</summary>
        public virtual void OnExitRequest() { }
    }

    /// <summary>A state that runs named actions (fsm.OnAction) while it is active.</summary>
    public class ActionState<TStateId, TEvent> : StateBase<TStateId>, IActionable<TEvent>
    {
        private readonly Dictionary<TEvent, Action> _actions = new();

        public ActionState(bool needsExitTime) : base(needsExitTime) { }

        public ActionState<TStateId, TEvent> AddAction(TEvent trigger, Action action)
        {
            _actions[trigger] = action;
            return this;
        }

        public void OnAction(TEvent trigger)
        {
            if (_actions.TryGetValue(trigger, out var action))
                action?.Invoke();
        }
    }

    public class State<TStateId, TEvent> : ActionState<TStateId, TEvent>
    {
        public State() : base(false) { }
    }

    public class State<TStateId> : State<TStateId, string>
    {
    }

    /// <summary>
    /// Runs a coroutine on the given MonoBehaviour: started on the state's first OnLogic after
    /// entering, stopped on exit; with loop it starts again each time it finishes.
    /// </summary>
    public class CoState<TStateId, TEvent> : ActionState<TStateId, TEvent>
    {
        private readonly MonoBehaviour _mono;
        private readonly Func<CoState<TStateId, TEvent>, IEnumerator> _coroutine;
        private readonly bool _loop;
        private Coroutine _active;
        private bool _started;
        private bool _entered;

        public CoState(MonoBehaviour mono, Func<CoState<TStateId, TEvent>, IEnumerator> coroutine,
            bool loop = true, bool needsExitTime = false) : base(needsExitTime)
        {
            _mono = mono;
            _coroutine = coroutine;
            _loop = loop;
        }

        public override void OnEnter()
        {
            _entered = true;
            _started = false;
        }

        public override void OnLogic()
        {
            if (_started || _coroutine == null)
                return;
            _started = true;
            var routine = _mono.StartCoroutine(Run());
            // The coroutine may already have left the state before StartCoroutine returned.
            if (_entered)
                _active = routine;
            else if (routine != null)
                _mono.StopCoroutine(routine);
        }

        public override void OnExit()
        {
            _entered = false;
            _started = false;
            if (_active != null)
                _mono.StopCoroutine(_active);
            _active = null;
        }

        private IEnumerator Run()
        {
            do
            {
                var routine = _coroutine(this);
                var yielded = false;
                while (routine != null && routine.MoveNext())
                {
                    yielded = true;
                    yield return routine.Current;
                }
                // A loop whose body never yields would otherwise spin forever within one frame.
                if (_loop && !yielded)
                    yield return null;
            } while (_loop);
        }
    }

    public class CoState<TStateId> : CoState<TStateId, string>
    {
        public CoState(MonoBehaviour mono, Func<CoState<TStateId, string>, IEnumerator> coroutine,
            bool loop = true, bool needsExitTime = false) : base(mono, coroutine, loop, needsExitTime)
        {
        }
    }
}
