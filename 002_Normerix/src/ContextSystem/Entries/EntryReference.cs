using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ContextSystem.Entries
{
    [Serializable]
    public struct EntryReference : IEquatable<EntryReference>
    {
        /// <summary>
        /// Zero means "no entry". Null BaseEntry casts and default values both produce it.
        /// </summary>
        [SerializeField]
        internal int id;

        public int ID
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => id;
        }

        /// <summary>
        /// This only checks for a non-zero id. A non-zero id can still match no entry in the
        /// database.
        /// </summary>
        public bool HasValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => id != 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(EntryReference other)
            => id == other.id;

        /// <summary>
        /// This retrieves the <see cref="BaseEntry"/> from <see cref="ContextDatabase"/> and 
        /// returns base instance.
        /// </summary>
        /// <returns>BaseEntry with the identified ID of <see cref="EntryReference"/>. If <see cref="id"/> doesn't match
        /// any entry, this returns null.</returns>
        /// <seealso cref="TryGetEntry(out BaseEntry)"/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly BaseEntry GetEntry()
        {
            // The success flag is dropped. Call TryGetEntry when a miss has to be told apart.
            TryGetEntry(out BaseEntry entry);
            return entry;
        }

        /// <summary>
        /// This retrieves the <see cref="BaseEntry"/> from <see cref="ContextDatabase"/> and 
        /// returns the type specified entry. 
        /// </summary>
        /// <returns>BaseEntry casted to <typeparamref name="T"/> with the identified ID of <see cref="EntryReference"/>. 
        /// <para><typeparamref name="T"/> need to be the effective type or base type of the entry or this returns null.</para></returns>
        /// <seealso cref="TryGetEntry{T}(out T)"/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly T GetEntry<T>()
            where T : BaseEntry
        {
            TryGetEntry(out T entry);
            return entry;
        }

        /// <summary>
        /// The struct stores only the id. Every lookup goes through ContextDatabase.Instance, so
        /// the database must be available whenever this is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly bool TryGetEntry(out BaseEntry entry)
            => ContextDatabase.Instance.TryGetEntry(id, out entry);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly bool TryGetEntry<T>(out T entry)
            where T : BaseEntry
            => ContextDatabase.Instance.TryGetEntry<T>(id, out entry);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override bool Equals(object obj)
        {
            if(obj is EntryReference)
            {
                EntryReference reference = (EntryReference)obj;
                return Equals(reference);
            }
            return false;
        }

        /// <summary>
        /// Hashing on the id alone matches equality, which also compares only the id.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override int GetHashCode() 
            => id;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(EntryReference lhs, EntryReference rhs) 
            => lhs.id == rhs.id;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(EntryReference lhs, EntryReference rhs) 
            => lhs.id != rhs.id;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator int(EntryReference reference) 
            => reference.id;

        /// <summary>
        /// Any int converts without a check, including ids that match no entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator EntryReference(int id) 
            => new EntryReference { id = id };

        /// <summary>
        /// A null entry maps to id 0, the same as an empty reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator EntryReference(BaseEntry entry) 
            => new EntryReference { id = entry != null ? entry.id : 0 };

        /// <summary>
        /// This is same as calling <see cref="GetEntry()"/> internally but explicitly returns BaseEntry.
        /// </summary>
        /// <param name="reference"><see cref="EntryReference"/></param>
        /// <returns>BaseEntry that references with the ID of the field.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator BaseEntry(EntryReference reference)
            => reference.GetEntry();
    }
}
