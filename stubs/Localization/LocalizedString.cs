// Stand-in for Unity Localization's LocalizedReference and LocalizedString (package not served): a
// table/entry reference whose text comes from a small string table (an unknown entry reads as its
// key). StringChanged subscribers hear the text at once and again whenever it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField] private TableReference m_TableReference;
        [SerializeField] private TableEntryReference m_TableEntryReference;

        public TableReference TableReference => m_TableReference;

        public TableEntryReference TableEntryReference => m_TableEntryReference;

        public bool IsEmpty => m_TableReference.ReferenceType == TableReference.Type.Empty ||
                               m_TableEntryReference.ReferenceType == TableEntryReference.Type.Empty;

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            m_TableReference = table;
            m_TableEntryReference = entry;
            ForceUpdate();
        }

        protected abstract void ForceUpdate();

        public override string ToString() => $"{m_TableReference}/{m_TableEntryReference}";
    }

    [Serializable]
    public class LocalizedString : LocalizedReference
    {
        public delegate void ChangeHandler(string value);

        private static readonly Dictionary<(string table, string entry), string> Texts = new();
        private static readonly List<LocalizedString> Subscribed = new();

        [NonSerialized] private List<ChangeHandler> _handlers;

        static LocalizedString() => Engine.Resetting += ClearTexts;

        public LocalizedString() { }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference) =>
            SetReference(tableReference, entryReference);

        /// <summary>Arguments used to format the text when none are passed to GetLocalizedString.</summary>
        public IList<object> Arguments { get; }

        /// <summary>Called at once with the current text, then whenever it changes.</summary>
        public event ChangeHandler StringChanged
        {
            add
            {
                if (value == null)
                    return;
                _handlers ??= new List<ChangeHandler>();
                _handlers.Add(value);
                if (!Subscribed.Contains(this))
                    Subscribed.Add(this);
                value(GetLocalizedString());
            }
            remove
            {
                if (_handlers == null)
                    return;
                _handlers.Remove(value);
                if (_handlers.Count == 0)
                    Subscribed.Remove(this);
            }
        }

        public bool HasChangeHandler => _handlers != null && _handlers.Count > 0;

        /// <summary>The entry's text for the host's table; an unknown entry reads as its key, an empty reference as "".</summary>
        public string GetLocalizedString()
        {
            var text = RawText();
            return Arguments != null && Arguments.Count > 0 ? FormatText(text, Arguments.ToArray()) : text;
        }

        /// <summary>The text with {0}-style placeholders filled from the arguments.</summary>
        public string GetLocalizedString(params object[] arguments) =>
            arguments == null || arguments.Length == 0 ? GetLocalizedString() : FormatText(RawText(), arguments);

        private string RawText()
        {
            if (IsEmpty)
                return string.Empty;
            var entry = TableEntryReference.EntryKey;
            return Texts.TryGetValue((TableReference.Key, entry), out var text) ? text : entry;
        }

        private static string FormatText(string text, object[] arguments)
        {
            try
            {
                return string.Format(CultureInfo.CurrentCulture, text, arguments);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        /// <summary>Sends the current text to the StringChanged subscribers; false when there are none.</summary>
        public bool RefreshString()
        {
            if (!HasChangeHandler)
                return false;
            var text = GetLocalizedString();
            foreach (var handler in _handlers.ToArray())
                handler(text);
            return true;
        }

        protected override void ForceUpdate() => RefreshString();

        /// <summary>Host-facing: forgets every table text and subscriber.</summary>
        public static void ClearTexts()
        {
            Texts.Clear();
            Subscribed.Clear();
        }
    }
}
