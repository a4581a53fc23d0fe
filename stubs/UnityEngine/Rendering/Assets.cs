// Stand-in for Unity's simple asset types (engine not shipped): TextAsset.
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>Text or binary file contents.</summary>
    public class TextAsset : Object
    {
        private byte[] _bytes;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text) => _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);

        /// <summary>
        /// Host-facing, not Unity API: an asset holding binary contents (a font file, say), as an imported
        /// ".bytes" file would be.
        /// </summary>
        public static TextAsset FromBytes(string name, byte[] bytes) =>
            new() { name = name, _bytes = (byte[])bytes.Clone() };

        /// <summary>The contents decoded as UTF-8 (a byte order mark is skipped).</summary>
        public string text
        {
            get
            {
                var span = _bytes.AsSpan();
                if (span.StartsWith(Encoding.UTF8.Preamble))
                    span = span.Slice(Encoding.UTF8.Preamble.Length);
                return Encoding.UTF8.GetString(span);
            }
        }

        /// <summary>A copy of the raw contents.</summary>
        public byte[] bytes => (byte[])_bytes.Clone();

        public override string ToString() => text;
    }
}
