/*
 * Serializable provider that answers every scope with one shared blackboard and exposes it under
 * the serialized scope entry's id.
 */
using ContextSystem.Attributes;
using ContextSystem.Blackboards;
using ContextSystem.Entries;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ContextSystem.ContextProviders
{
    [System.Serializable]
    public class GlobalContextProvider : IContextProvider
    {
        [SerializeField]
        private SerializedBlackboard global = new SerializedBlackboard();

        [SerializeField, EntryFilter(BaseType = typeof(ScopeEntry))]
        private EntryReference scope;

        public void Reinitialize(IEnumerable<KeyValuePair<int,IBlackboard>> blackboards)
        {
            // When several blackboards hold the same key, the first pair found in enumeration
            // order wins, e.g. boards yielding (7,1) and then (7,4) give 7 -> 1.
            var data = blackboards.SelectMany(b =>
            {
                return b.Value;
            }).ToLookup(pair => pair.Key, pair => pair.Value).ToDictionary(l => l.Key, l => l.First());

            // The instance is replaced, so blackboards returned earlier by TryGetBlackboard do not
            // see later changes.
            global = new SerializedBlackboard(data);
        }

        public bool TryGetBlackboard(int scope, out IBlackboard blackboard)
        {
            // The scope argument is ignored and the call always succeeds.
            blackboard = global;
            return true;
        }

        public IEnumerator<KeyValuePair<int, IBlackboard>> GetEnumerator()
        {
            yield return KeyValuePair.Create(scope.id, (IBlackboard)global);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
