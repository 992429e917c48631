// SimpleJSON.cs: a small working replacement of the SimpleJSON plug-in library,
// written from the game's calls (src/HighScores.cs, src/ResultBoard.cs), not from its source.
// Values are kept as text and always printed as quoted JSON strings; keys keep insertion order.
// A missing key or index gives a placeholder node that compares equal to null, converts to a null
// string and AsInt 0, and adds itself to its parent once a value is assigned through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONPlaceholder(this, key); }
            set { SetChild(key, value); }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONPlaceholder(this, null); }
            set { SetChild(null, value); }
        }

        public virtual string Value { get { return ""; } set { } }

        public int AsInt
        {
            get
            {
                int i;
                double d;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        // Stores a child under key (objects) or appends it (arrays, key null); value nodes ignore it.
        internal virtual void SetChild(string key, JSONNode node) { }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        public static implicit operator string(JSONNode d) { return IsNullLike(d) ? null : d.Value; }

        internal static bool IsNullLike(object o) { return ReferenceEquals(o, null) || o is JSONPlaceholder; }

        // A placeholder equals null; everything else compares by reference.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return (ReferenceEquals(b, null) && IsNullLike(a)) || (ReferenceEquals(a, null) && IsNullLike(b));
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal static string Quote(string s)
        {
            if (s == null) return "null";
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        private string value;

        public JSONData(string value) { this.value = value; }

        public override string Value { get { return value; } set { this.value = value; } }

        public override string ToString() { return Quote(value); }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public void Add(string key, JSONNode value)
        {
            if (value == null) value = new JSONData(null);
            // A null or empty key is stored as given, and a second one replaces the first; the
            // library's JSONClass instead files such a value under a newly made unique key.
            int i = items.FindIndex(p => p.Key == key);
            if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, value);
            else items.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        internal override void SetChild(string key, JSONNode node) { Add(key, node); }

        public override JSONNode this[string key]
        {
            get
            {
                int i = items.FindIndex(p => p.Key == key);
                return i >= 0 ? items[i].Value : new JSONPlaceholder(this, key);
            }
            set { Add(key, value); }
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i < items.Count; i++)
                sb.Append(i > 0 ? "," : "").Append(Quote(items[i].Key)).Append(':').Append(items[i].Value.ToString());
            return sb.Append('}').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public int Count { get { return items.Count; } }

        public void Add(JSONNode value) { items.Add(value == null ? new JSONData(null) : value); }

        internal override void SetChild(string key, JSONNode node) { Add(node); }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONPlaceholder(this, null); }
            set
            {
                if (index >= 0 && index < items.Count) items[index] = value == null ? new JSONData(null) : value;
                else Add(value);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < items.Count; i++) sb.Append(i > 0 ? "," : "").Append(items[i].ToString());
            return sb.Append(']').ToString();
        }
    }

    // Stands for a missing key or index; assigning through it creates the value in its parent
    // (intermediate placeholders become objects, or arrays when indexed by number).
    public class JSONPlaceholder : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;

        public JSONPlaceholder(JSONNode parent, string key) { this.parent = parent; this.key = key; }

        public override string Value
        {
            get { return ""; }
            set { if (!ReferenceEquals(parent, null)) parent.SetChild(key, new JSONData(value)); }
        }

        // A missing array reads as an empty one (not attached to the parent).
        public override JSONArray AsArray { get { return new JSONArray(); } }

        internal override void SetChild(string childKey, JSONNode node)
        {
            JSONNode container = childKey == null ? (JSONNode)new JSONArray() : new JSONClass();
            if (!ReferenceEquals(parent, null)) parent.SetChild(key, container);
            container.SetChild(childKey, node);
        }

        public override string ToString() { return ""; }
    }

    public static class JSON
    {
        // Parses JSON text; numbers, true, false and null are kept as their text in value nodes.
        // Malformed text throws a FormatException.
        public static JSONNode Parse(string text)
        {
            int i = 0;
            text = text ?? "";
            JSONNode node = ReadValue(text, ref i);
            SkipSpace(text, ref i);
            if (i < text.Length) throw Error(text, i);
            return node;
        }

        private static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        private static FormatException Error(string s, int i)
        {
            return new FormatException("JSON Parse: unexpected " + (i < s.Length ? "'" + s[i] + "'" : "end of text") + " at position " + i);
        }

        private static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c) throw Error(s, i);
            i++;
        }

        private static JSONNode ReadValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw Error(s, i);
            if (s[i] == '"') return new JSONData(ReadString(s, ref i));
            if (s[i] == '{' || s[i] == '[')
            {
                bool isObject = s[i] == '{';
                char close = isObject ? '}' : ']';
                JSONNode container = isObject ? (JSONNode)new JSONClass() : new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == close) { i++; return container; }
                while (true)
                {
                    string key = null;
                    if (isObject)
                    {
                        SkipSpace(s, ref i);
                        key = ReadString(s, ref i);
                        Expect(s, ref i, ':');
                    }
                    container.SetChild(key, ReadValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, close);
                    return container;
                }
            }
            int start = i;
            double d;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string word = s.Substring(start, i - start);
            if (word != "true" && word != "false" && word != "null"
                && !double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error(s, start);
            return new JSONData(word);
        }

        private static string ReadString(string s, ref int i)
        {
            if (i >= s.Length || s[i] != '"') throw Error(s, i);
            StringBuilder sb = new StringBuilder();
            for (i++; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { i++; return sb.ToString(); }
                if (c != '\\') { sb.Append(c); continue; }
                if (++i >= s.Length) break;
                c = s[i];
                int code;
                if (c == 'u')
                {
                    if (i + 4 >= s.Length || !int.TryParse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                        throw Error(s, i);
                    sb.Append((char)code);
                    i += 4;
                }
                else sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 'b' ? '\b' : c == 'f' ? '\f' : c);
            }
            throw Error(s, i);
        }
    }
}
