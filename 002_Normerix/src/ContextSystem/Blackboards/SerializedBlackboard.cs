/*
 * Unity-serializable counterpart to Blackboard that keeps its integer pairs in a
 * SerializedDictionary, so they are stored with Inspector-edited data. A missing key reads as 0,
 * Set overwrites and Add accumulates.
 */
using AYellowpaper.SerializedCollections;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ContextSystem.Blackboards
{
    [System.Serializable]
    public sealed class SerializedBlackboard : IBlackboard
    {
        /// <summary>
        /// Unity serializes this field, and all reads and writes go through it.
        /// </summary>
        [SerializeField]
        private SerializedDictionary<int, int> lookup = new();

        public SerializedBlackboard()
        {
            // Reassigns the field that its initializer already set, so the board starts empty.
            lookup = new();
        }

        public SerializedBlackboard(IEnumerable<KeyValuePair<int, int>> collection)
        { 
            lookup = new(collection);
        }

        public int Get(int key)
        {
            return lookup.GetValueOrDefault(key);
        }

        public void Set(int key, int value)
        {
            lookup[key] = value;
        }

        public void Add(int key, int value)
        {
            // On a missing key the value is stored as given, the same as Set.
            if (lookup.ContainsKey(key))
                lookup[key] += value;
            else
                lookup[key] = value;
        }

        public IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            return lookup.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
