using System.Collections.Generic;
using R3;

namespace Normerix.Analyser.Blocks
{
    /// <summary>
    /// Represents an interface for observing changes in the parameters of a block in the Analyser.
    /// </summary>
    public interface IParameterObserver
    {
        /// <summary>
        /// Starts observing changes in the parameters of a block and returns an observable of key-value pairs representing the parameter names and their corresponding values.
        /// </summary>
        /// <returns>An observable of key-value pairs representing the parameter names and their corresponding values.</returns>
        Observable<IReadOnlyDictionary<string, string>> StartObserving();
        
        /// <summary>
        /// Stops observing the changes in the parameters of a block.
        /// </summary>
        void StopObserving();
    }
}
