/*
 * Pairs a string key with an integer ID computed from it by a hash function, and serializes both
 * fields so Unity keeps them. Equality, hashing and the int conversion all use only the ID.
 */
using AlexTools.Hash;
using System;
using UnityEngine;

namespace ContextSystem
{
    [Serializable]
    public struct HashString : IEquatable<HashString>
    {
        [SerializeField]
        string key;
        [SerializeField]
        int id;

        public string Key => key;
        public int ID => id;
        public HashString(string key, HashFunc hashFunc)
        {
            this.key = key;
            // The ID is computed once here and stored, so it changes only when a new value is
            // constructed.
            this.id = hashFunc(key);
        }

        /// <summary>
        /// Only the IDs are compared, so two different keys that hash to the same value count as
        /// equal.
        /// </summary>
        public bool Equals(HashString other) => id == other.id;

        public override bool Equals(object obj)
        {
            if (obj is HashString)
            {
                HashString hstr = (HashString)obj;
                return Equals(hstr);
            }
            return false;
        }

        public override int GetHashCode() => id;

        /// <summary>
        /// Strings converted implicitly are hashed with Hash.DefaultFunc, so they match only values
        /// built with that same function.
        /// </summary>
        public static implicit operator HashString(string name)
            => new HashString(name, Hash.DefaultFunc);

        public static implicit operator string(HashString hstr)
            => hstr.key;

        public static implicit operator int(HashString hstr)
            => hstr.id;
    }
}
