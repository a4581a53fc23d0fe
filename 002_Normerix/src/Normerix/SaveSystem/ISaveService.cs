using System.Threading;
using Cysharp.Threading.Tasks;

namespace Normerix.SaveSystem
{

    /// <summary>
    /// Interface defining the save operations.
    /// </summary>
    public interface ISaveService
    {
        /// <summary>
        /// Saves data asynchronously to the specified key.
        /// </summary>
        public UniTask SaveAsync<T>(string key, T data, CancellationToken token) where T : ISaveData;

        /// <summary>
        /// Retrieves data asynchronously from the specified key.
        /// </summary>
        public UniTask<T> LoadAsync<T>(string key, CancellationToken token) where T : ISaveData;

        /// <summary>
        /// Checks if data exists for the specified key.
        /// </summary>
        public UniTask<bool> ExistsAsync(string key, CancellationToken token);

        /// <summary>
        /// Deletes data associated with the specified key.
        /// </summary>
        public UniTask DeleteAsync(string key, CancellationToken token);

        /// <summary>
        /// Saves data asynchronously to the specified key without cancellation.
        /// </summary>
        public UniTask SaveAsync<T>(string key, T data) where T : ISaveData
        {
            // Default interface methods are only reachable through an ISaveService reference, not
            // through a concrete class variable. Passing CancellationToken.None means this save
            // cannot be cancelled and runs to completion.
            return SaveAsync(key, data, CancellationToken.None);
        }

        /// <summary>
        /// Retrieves data asynchronously from the specified key without cancellation.
        /// </summary>
        public UniTask<T> LoadAsync<T>(string key) where T : ISaveData
        {
            // The type argument must be stated here because T cannot be inferred from the key
            // alone.
            return LoadAsync<T>(key, CancellationToken.None);
        }

        /// <summary>
        /// Checks if data exists for the specified key without cancellation.
        /// </summary>
        public UniTask<bool> ExistsAsync(string key)
        {
            // Implementers supply only the token overloads; these defaults forward to them, so
            // overriding one changes both call paths.
            return ExistsAsync(key, CancellationToken.None);
        }

        /// <summary>
        /// Deletes data associated with the specified key without cancellation.
        /// </summary>
        public UniTask DeleteAsync(string key)
        {
            // With CancellationToken.None the delete cannot be cancelled.
            return DeleteAsync(key, CancellationToken.None);
        }
    }
}
