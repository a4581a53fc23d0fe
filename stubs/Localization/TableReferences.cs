// Stand-in for Unity Localization's UnityEngine.Localization.Tables.TableReference and
// TableEntryReference (package not served): a table named by collection name (or GUID) and an entry
// named by key (or key id), as serialized on LocalizedString.
using System;
using UnityEngine;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference : IEquatable<TableReference>
    {
        public enum Type { Empty, Guid, Name }

        private const string GuidPrefix = "GUID:";

        [SerializeField] private string m_TableCollectionName;

        public Type ReferenceType =>
            string.IsNullOrEmpty(m_TableCollectionName) ? Type.Empty
            : m_TableCollectionName.StartsWith(GuidPrefix, StringComparison.Ordinal) ? Type.Guid : Type.Name;

        /// <summary>The name or "GUID:..." text that identifies the table.</summary>
        internal string Key => m_TableCollectionName ?? string.Empty;

        public static implicit operator TableReference(string tableCollectionName) => new() { m_TableCollectionName = tableCollectionName };

        public static implicit operator TableReference(Guid tableCollectionNameGuid) =>
            new() { m_TableCollectionName = GuidPrefix + tableCollectionNameGuid.ToString("N") };

        public static implicit operator string(TableReference tableReference) => tableReference.m_TableCollectionName;

        public bool Equals(TableReference other) => Key == other.Key;

        public override bool Equals(object obj) => obj is TableReference other && Equals(other);

        public override int GetHashCode() => Key.GetHashCode();

        public override string ToString() => ReferenceType == Type.Empty ? "TableReference(Empty)" : $"TableReference({m_TableCollectionName})";
    }

    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference>
    {
        public enum Type { Empty, Name, Id }

        [SerializeField] private long m_KeyId;
        [SerializeField] private string m_Key;

        public Type ReferenceType => !string.IsNullOrEmpty(m_Key) ? Type.Name : m_KeyId != 0 ? Type.Id : Type.Empty;

        /// <summary>The key text, or the key id written out.</summary>
        internal string EntryKey => ReferenceType switch
        {
            Type.Name => m_Key,
            Type.Id => m_KeyId.ToString(System.Globalization.CultureInfo.InvariantCulture),
            _ => string.Empty,
        };

        public static implicit operator TableEntryReference(string key) => new() { m_Key = key };

        public static implicit operator TableEntryReference(long keyId) => new() { m_KeyId = keyId };

        public static implicit operator string(TableEntryReference entry) => entry.m_Key;

        public static implicit operator long(TableEntryReference entry) => entry.m_KeyId;

        public bool Equals(TableEntryReference other) => EntryKey == other.EntryKey;

        public override bool Equals(object obj) => obj is TableEntryReference other && Equals(other);

        public override int GetHashCode() => EntryKey.GetHashCode();

        public override string ToString() => ReferenceType == Type.Empty ? "TableEntryReference(Empty)" : $"TableEntryReference({EntryKey})";
    }
}
