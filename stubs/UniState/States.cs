// Stand-in for UniState's states and transitions (package not served): async states that end by
// returning where to go next.
using System;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace UniState
{
    public interface IState
    {
        UniTask Initialize(CancellationToken token);

        UniTask<StateTransitionInfo> Execute(CancellationToken token);

        UniTask Exit(CancellationToken token);
    }

    /// <summary>A state: Initialize, then Execute until it returns a transition, then Exit.</summary>
    public abstract class StateBase : IState
    {
        protected ITransitionFacade Transition => TransitionFacade.Instance;

        public virtual UniTask Initialize(CancellationToken token) => UniTask.CompletedTask;

        public abstract UniTask<StateTransitionInfo> Execute(CancellationToken token);

        public virtual UniTask Exit(CancellationToken token) => UniTask.CompletedTask;
    }

    public enum TransitionType
    {
        State,
        Back,
        Exit,
    }

    /// <summary>Where the state machine goes after a state's Execute.</summary>
    public sealed class StateTransitionInfo
    {
        internal static readonly StateTransitionInfo Back = new(TransitionType.Back, null);
        internal static readonly StateTransitionInfo Exit = new(TransitionType.Exit, null);

        internal StateTransitionInfo(TransitionType transition, Type stateType)
        {
            Transition = transition;
            StateType = stateType;
        }

        public TransitionType Transition { get; }

        /// <summary>The next state's type for a GoTo; null otherwise.</summary>
        public Type StateType { get; }
    }

    public interface ITransitionFacade
    {
        /// <summary>Next state <typeparamref name="TState"/>; the current one goes into the history.</summary>
        StateTransitionInfo GoTo<TState>() where TState : class, IState;
    }

    internal sealed class TransitionFacade : ITransitionFacade
    {
        public static readonly TransitionFacade Instance = new();

        public StateTransitionInfo GoTo<TState>() where TState : class, IState =>
            new(TransitionType.State, typeof(TState));
    }
}
