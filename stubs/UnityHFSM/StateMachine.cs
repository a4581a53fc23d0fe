// Stand-in for UnityHFSM's StateMachine<TStateId, TEvent> (package not served): polled transitions
// on OnLogic, trigger transitions on Trigger, exit time via StateCanExit, actions via OnAction.
using System;
using System.Collections.Generic;

namespace UnityHFSM
{
    public class StateMachine<TStateId, TEvent> : IStateMachine
    {
        private sealed class StateBundle
        {
            public StateBase<TStateId> State;
            public readonly List<Transition<TStateId>> Transitions = new();
            public readonly Dictionary<TEvent, List<Transition<TStateId>>> TriggerTransitions = new();
        }

        private static readonly EqualityComparer<TStateId> Same = EqualityComparer<TStateId>.Default;

        private readonly Dictionary<TStateId, StateBundle> _states = new();
        private readonly Dictionary<TEvent, List<Transition<TStateId>>> _triggerTransitionsFromAny = new();
        private TStateId _startState;
        private bool _hasStartState;
        private StateBundle _active;
        private TStateId _pendingState;
        private bool _hasPending;

        public StateBase<TStateId> ActiveState => (_active ?? throw NotInitialized()).State;

        public TStateId ActiveStateName => ActiveState.name;

        /// <summary>The first state added becomes the start state unless SetStartState says otherwise.</summary>
        public void AddState(TStateId name, StateBase<TStateId> state)
        {
            state.fsm = this;
            state.name = name;
            state.Init();
            Bundle(name).State = state;
            if (!_hasStartState)
                SetStartState(name);
        }

        /// <summary>An empty state that needs no exit time.</summary>
        public void AddState(TStateId name) => AddState(name, new StateBase<TStateId>(needsExitTime: false));

        public void SetStartState(TStateId name)
        {
            _startState = name;
            _hasStartState = true;
        }

        /// <summary>Checked on every OnLogic while <paramref name="from"/> is active.</summary>
        public void AddTransition(TStateId from, TStateId to, Func<Transition<TStateId>, bool> condition = null,
            bool forceInstantly = false) =>
            Bundle(from).Transitions.Add(new Transition<TStateId>(from, to, condition, forceInstantly));

        /// <summary>Checked when <paramref name="trigger"/> fires while <paramref name="from"/> is active.</summary>
        public void AddTriggerTransition(TEvent trigger, TStateId from, TStateId to,
            Func<Transition<TStateId>, bool> condition = null, bool forceInstantly = false) =>
            List(Bundle(from).TriggerTransitions, trigger).Add(new Transition<TStateId>(from, to, condition, forceInstantly));

        /// <summary>Checked when <paramref name="trigger"/> fires, whatever is active except <paramref name="to"/> itself.</summary>
        public void AddTriggerTransitionFromAny(TEvent trigger, TStateId to,
            Func<Transition<TStateId>, bool> condition = null, bool forceInstantly = false) =>
            List(_triggerTransitionsFromAny, trigger).Add(new Transition<TStateId>(default, to, condition, forceInstantly));

        /// <summary>Enters the start state.</summary>
        public void Init()
        {
            if (!_hasStartState)
                throw new InvalidOperationException("UnityHFSM: the state machine has no states.");
            ChangeState(_startState);
        }

        /// <summary>Tries the active state's transitions (first passing one wins), then runs the active state's logic.</summary>
        public void OnLogic()
        {
            var bundle = _active ?? throw NotInitialized();
            foreach (var transition in bundle.Transitions.ToArray())
            {
                if (TryTransition(transition))
                    break;
            }
            _active.State.OnLogic();
        }

        /// <summary>Runs the active state's action for <paramref name="trigger"/>, if it has one.</summary>
        public void OnAction(TEvent trigger)
        {
            if ((_active ?? throw NotInitialized()).State is IActionable<TEvent> actionable)
                actionable.OnAction(trigger);
        }

        /// <summary>Trigger transitions from any state first, then those of the active state; the first passing one is taken.</summary>
        public void Trigger(TEvent trigger)
        {
            var bundle = _active ?? throw NotInitialized();
            if (_triggerTransitionsFromAny.TryGetValue(trigger, out var fromAny))
            {
                foreach (var transition in fromAny.ToArray())
                {
                    if (Same.Equals(transition.to, bundle.State.name))
                        continue;
                    if (TryTransition(transition))
                        return;
                }
            }
            if (bundle.TriggerTransitions.TryGetValue(trigger, out var own))
            {
                foreach (var transition in own.ToArray())
                {
                    if (TryTransition(transition))
                        return;
                }
            }
        }

        public void StateCanExit()
        {
            if (_hasPending)
                ChangeState(_pendingState);
        }

        private bool TryTransition(Transition<TStateId> transition)
        {
            if (!transition.ShouldTransition())
                return false;
            RequestStateChange(transition.to, transition.forceInstantly);
            return true;
        }

        /// <summary>
        /// Immediate unless the active state needs exit time; then the target is remembered (a
        /// later request replaces it) until the state calls StateCanExit.
        /// </summary>
        private void RequestStateChange(TStateId name, bool forceInstantly)
        {
            if (!_active.State.needsExitTime || forceInstantly)
            {
                ChangeState(name);
                return;
            }
            _pendingState = name;
            _hasPending = true;
            _active.State.OnExitRequest();
        }

        private void ChangeState(TStateId name)
        {
            if (!_states.TryGetValue(name, out var next) || next.State == null)
                throw new InvalidOperationException($"UnityHFSM: state '{name}' was not added.");
            _hasPending = false;
            _pendingState = default;
            _active?.State.OnExit();
            _active = next;
            next.State.OnEnter();
        }

        private StateBundle Bundle(TStateId name)
        {
            if (!_states.TryGetValue(name, out var bundle))
                _states[name] = bundle = new StateBundle();
            return bundle;
        }

        private static List<Transition<TStateId>> List(Dictionary<TEvent, List<Transition<TStateId>>> map, TEvent trigger)
        {
            if (!map.TryGetValue(trigger, out var list))
                map[trigger] = list = new List<Transition<TStateId>>();
            return list;
        }

        private static Exception NotInitialized() =>
            new InvalidOperationException("UnityHFSM: call Init() before using the state machine.");
    }
}
