/*
 * In-memory map from integer keys to integer values, where a missing key reads as 0. Set
 * overwrites, Add accumulates, and enumeration walks the dictionary's pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ContextSystem.Blackboards
{
    public sealed class Blackboard : IBlackboard
    {
        private readonly Dictionary<int, int> _dictionary;

        public int Get(int key)
        {
            return _dictionary.GetValueOrDefault(key);
        }

        public void Set(int key, int value)
        {
            _dictionary[key] = value;
        }

        public void Add(int key, int value)
        {
            // For a missing key Add acts like Set: Add(5, 3) on an empty board stores 3, and a
            // second Add(5, 3) makes it 6.
            if (_dictionary.ContainsKey(key))
                _dictionary[key] += value;
            else
                _dictionary[key] = value;
        }

        public Blackboard()
        {
            _dictionary = new();
        }

        public Blackboard(IEnumerable<KeyValuePair<int, int>> collection)
        {
            // The pairs are copied, and a duplicate key in collection makes the Dictionary
            // constructor throw.
            _dictionary = new(collection);
        }

        public IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
