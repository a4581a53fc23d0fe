// Stand-in for Yarn Spinner's Yarn.Markup (package not served): [attribute] markup parsed out of a line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Yarn.Markup
{
    public enum MarkupValueType { Integer, Float, String, Bool }

    public struct MarkupValue
    {
        public MarkupValueType Type { get; internal set; }
        public int IntegerValue { get; internal set; }
        public float FloatValue { get; internal set; }
        public string StringValue { get; internal set; }
        public bool BoolValue { get; internal set; }

        internal static MarkupValue Parse(string raw)
        {
            if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                return new MarkupValue { Type = MarkupValueType.Integer, IntegerValue = i, FloatValue = i, StringValue = raw };
            if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                return new MarkupValue { Type = MarkupValueType.Float, FloatValue = f, StringValue = raw };
            if (bool.TryParse(raw, out var b))
                return new MarkupValue { Type = MarkupValueType.Bool, BoolValue = b, StringValue = raw };
            return new MarkupValue { Type = MarkupValueType.String, StringValue = raw };
        }

        public override string ToString() => StringValue;
    }

    /// <summary>A range of the plain text covered by one [name]...[/name] attribute.</summary>
    public struct MarkupAttribute
    {
        public MarkupAttribute(string name, int position, int length, IReadOnlyDictionary<string, MarkupValue> properties)
        {
            Name = name;
            Position = position;
            Length = length;
            Properties = properties ?? new Dictionary<string, MarkupValue>();
        }

        public string Name { get; }
        public int Position { get; }
        public int Length { get; }
        public IReadOnlyDictionary<string, MarkupValue> Properties { get; }

        public MarkupAttribute Shift(int shift) => new(Name, Position + shift, Length, Properties);

        public override string ToString() => $"[{Name}] {Position}+{Length}";
    }

    /// <summary>The text of a line with its markup removed, and the attributes found in it.</summary>
    public struct MarkupParseResult
    {
        public MarkupParseResult(string text, List<MarkupAttribute> attributes)
        {
            Text = text;
            Attributes = attributes;
        }

        public string Text { get; }
        public List<MarkupAttribute> Attributes { get; }

        public override string ToString() => Text;
    }

    /// <summary>Parses [name prop=value]text[/name], [name=value], self-closing [name/], [/] and \[ \] escapes.</summary>
    public static class LineParser
    {
        /// <summary>
        /// Unlike Yarn Spinner's line parser, this one adds no "character" attribute for a "Name: "
        /// prefix, gives [nomarkup] no special meaning, and leaves the whitespace after a
        /// self-closing tag in the text instead of trimming it.
        /// </summary>
        public static MarkupParseResult ParseString(string input)
        {
            var text = new StringBuilder();
            var attributes = new List<MarkupAttribute>();
            var open = new List<(string name, int start, Dictionary<string, MarkupValue> props)>();
            for (var i = 0; i < input.Length; i++)
            {
                var c = input[i];
                if (c == '\\' && i + 1 < input.Length && (input[i + 1] == '[' || input[i + 1] == ']' || input[i + 1] == '\\'))
                {
                    text.Append(input[++i]);
                    continue;
                }
                var end = c == '[' ? input.IndexOf(']', i) : -1;
                if (end < 0)
                {
                    text.Append(c);
                    continue;
                }
                var tag = input.Substring(i + 1, end - i - 1).Trim();
                i = end;
                if (tag.StartsWith("/"))
                {
                    var name = tag.Substring(1).Trim();
                    for (var k = open.Count - 1; k >= 0; k--)
                    {
                        if (name.Length > 0 && open[k].name != name)
                            continue;
                        attributes.Add(new MarkupAttribute(open[k].name, open[k].start, text.Length - open[k].start, open[k].props));
                        open.RemoveAt(k);
                        if (name.Length > 0)
                            break;
                    }
                    continue;
                }
                var selfClosing = tag.EndsWith("/");
                if (selfClosing)
                    tag = tag.Substring(0, tag.Length - 1).Trim();
                var (tagName, props) = ParseTag(tag);
                if (selfClosing)
                    attributes.Add(new MarkupAttribute(tagName, text.Length, 0, props));
                else
                    open.Add((tagName, text.Length, props));
            }
            foreach (var (name, start, props) in open)
                attributes.Add(new MarkupAttribute(name, start, text.Length - start, props));
            return new MarkupParseResult(text.ToString(), attributes.OrderBy(a => a.Position).ToList());
        }

        private static (string name, Dictionary<string, MarkupValue> props) ParseTag(string tag)
        {
            var props = new Dictionary<string, MarkupValue>();
            var parts = SplitRespectingQuotes(tag);
            var name = parts.Count > 0 ? parts[0] : "";
            var eq = name.IndexOf('=');
            if (eq > 0)
            {
                props[name.Substring(0, eq)] = MarkupValue.Parse(name.Substring(eq + 1));
                name = name.Substring(0, eq);
            }
            foreach (var part in parts.Skip(1))
            {
                var e = part.IndexOf('=');
                if (e > 0)
                    props[part.Substring(0, e)] = MarkupValue.Parse(part.Substring(e + 1));
            }
            return (name, props);
        }

        /// <summary>Splits on spaces; double quotes group words and are removed.</summary>
        internal static List<string> SplitRespectingQuotes(string s)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (c == '\\' && quoted && i + 1 < s.Length)
                {
                    current.Append(s[++i]);
                    continue;
                }
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                    continue;
                }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0 || any)
                        result.Add(current.ToString());
                    current.Clear();
                    any = false;
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0 || any)
                result.Add(current.ToString());
            return result;
        }
    }
}
