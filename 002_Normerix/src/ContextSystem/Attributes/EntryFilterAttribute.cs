/*
 * Attribute carrying filter settings for a serialized entry field: allowed and preferred variants,
 * an optional table name, whether empty is allowed, and a base type.
 */
using UnityEngine;
using ContextSystem.Entries;
using System;

namespace ContextSystem.Attributes
{
    public class EntryFilterAttribute : PropertyAttribute
    {
        /// <summary>
        /// Defaults combine the Fact, Event and Rule flags.
        /// </summary>
        public EntryVariant Variant { set; get; } = EntryVariant.Fact | EntryVariant.Event | EntryVariant.Rule;

        public EntryVariant PreferredVariant { set; get; } = EntryVariant.Fact | EntryVariant.Event | EntryVariant.Rule;

        public string TableName { set; get; } = null;

        public bool AllowEmpty { set; get; } = false;

        public Type BaseType { set; get; }

        public EntryFilterAttribute Copy()
        {
            // MemberwiseClone makes a shallow copy, so a caller can change properties without
            // altering the shared Empty instance.
            return (EntryFilterAttribute)MemberwiseClone();
        }

        public static readonly EntryFilterAttribute Empty = new EntryFilterAttribute();
    }
}
