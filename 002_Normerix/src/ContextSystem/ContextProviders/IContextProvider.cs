using System.Collections.Generic;
using ContextSystem.Blackboards;

namespace ContextSystem.ContextProviders
{
    /// <summary>
    /// Can give us a blackboard by scope.
    /// </summary>
    public interface IContextProvider : IEnumerable<KeyValuePair<int, IBlackboard>>
    {
        /// <summary>
        /// Returns false when the provider has no blackboard for the scope.
        /// </summary>
        bool TryGetBlackboard(int scope, out IBlackboard blackboard);
    }
}
