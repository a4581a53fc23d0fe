using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Normerix.Localization
{
    /// <summary>
    /// Lightweight wrapper that holds either a raw string or a Unity Localization string.
    /// Use .Value to get the currently active string.
    /// </summary>
    [Serializable]
    public sealed class RawOrLocalizedString : ICloneable
    {
        [SerializeField]
        private bool useLocalizedString;

        [SerializeField]
        private string rawString;

        [SerializeField]
        private LocalizedString localizedString;

        /// <summary>
        /// The localized lookup runs on every read, so the value follows the current locale.
        /// </summary>
        public string Value => useLocalizedString ? localizedString.GetLocalizedString() : rawString;

        // --- Implicit Conversion from string ---
        public static implicit operator RawOrLocalizedString(string raw)
        {
            // A converted string is in raw mode, because useLocalizedString stays false.
            return new RawOrLocalizedString { rawString = raw };
        }

        // --- Implicit Conversion to string ---
        public static implicit operator string(RawOrLocalizedString wrapper)
        {
            // A null wrapper converts to null instead of throwing.
            return wrapper?.Value;
        }

        public override string ToString() => Value;

        public object Clone()
        {
            // The localized string is rebuilt from its table and entry references, so the clone
            // does not share that instance.
            return new RawOrLocalizedString
            {
                useLocalizedString = useLocalizedString,
                rawString = rawString != null ? string.Copy(rawString) : null,
                localizedString = localizedString != null ? new LocalizedString(localizedString.TableReference, localizedString.TableEntryReference) : null
            };
        }
    }
}
