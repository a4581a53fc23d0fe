using System.Threading;
using Cysharp.Threading.Tasks;
using System.Linq;
using UnityEngine;

namespace Normerix.SaveSystem
{
    /// <summary>
    /// Fans every operation out to several stores; saves and deletes hit all of them, loads take
    /// the first that returns data.
    /// </summary>
    public sealed class CompositeSaveStrategy : IDataStorage
    {
        private readonly IDataStorage[] _strategies;

        public CompositeSaveStrategy(params IDataStorage[] strategies)
        {
            _strategies = strategies;
        }

        public async UniTask SaveAsync(string key, byte[] data, CancellationToken token)
        {
            // Awaiting the selected tasks runs all stores concurrently and finishes when every one
            // has finished.
            await _strategies.Select(x => x.SaveAsync(key, data, token));
        }

        public async UniTask<bool> ExistsAsync(string key, CancellationToken token)
        {
            // True when at least one store reports the key; all stores are queried, none
            // short-circuits.
            return (await _strategies.Select(x => x.ExistsAsync(key, token))).Any(x => x);
        }

        public async UniTask<byte[]> LoadAsync(string key, CancellationToken token)
        {
            // Order of the constructor arguments sets load priority: earlier stores win. A store
            // without the key is skipped, as the file store throws on a missing key.
            foreach (var saveStrategy in _strategies)
            {
                if (!await saveStrategy.ExistsAsync(key, token))
                {
                    continue;
                }

                (bool isCanceled, byte[] data) = await saveStrategy.LoadAsync(key, token).SuppressCancellationThrow();

                // A cancelled load ends the search with null instead of trying later stores or
                // throwing.
                if (isCanceled)
                {
                    return null;
                }

                if (data is not null)
                {
                    return data;
                }
            }

            return null;
        }

        public async UniTask DeleteAsync(string key, CancellationToken token)
        {
            // Only the stores that hold the key delete it; the file store throws on a missing key.
            await _strategies.Select(async UniTask (x) =>
            {
                if (await x.ExistsAsync(key, token))
                    await x.DeleteAsync(key, token);
            });
        }
    }
}
