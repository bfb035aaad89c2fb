// Stand-in for the SimpleJSON plug-in (the real one can't be had here), built on
// System.Text.Json. It has only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Returns the root node, or null when the text is empty or not JSON.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    return JSONNode.FromElement(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        public virtual JSONNode this[string key] { get { return JSONMissing.Instance; } }
        public virtual JSONNode this[int index] { get { return JSONMissing.Instance; } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        protected virtual IEnumerable<JSONNode> Children { get { return Array.Empty<JSONNode>(); } }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        // "true"/"false" in any case; anything else reads as false.
        public bool AsBool
        {
            get { bool b; return bool.TryParse(Value, out b) && b; }
        }

        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        // A real null reference and the missing node both compare equal to null;
        // present nodes compare by reference.
        private static bool IsNull(object o) { return o is null || o is JSONMissing; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (IsNull(a) && IsNull(b)) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return IsNull(this) ? 0 : base.GetHashCode(); }
        public override string ToString() { return Value; }

        internal static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Items[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement c in e.EnumerateArray()) arr.Items.Add(FromElement(c));
                    return arr;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText());
                case JsonValueKind.True: return new JSONData("true");
                case JsonValueKind.False: return new JSONData("false");
                default: return new JSONData(""); // JSON null
            }
        }
    }

    // A string, number, true/false or null value.
    public class JSONData : JSONNode
    {
        private readonly string text;
        public JSONData(string text) { this.text = text ?? ""; }
        public override string Value { get { return text; } }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> Items = new List<JSONNode>();
        public override int Count { get { return Items.Count; } }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < Items.Count ? Items[index] : JSONMissing.Instance; }
        }
        protected override IEnumerable<JSONNode> Children { get { return Items; } }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> Items = new Dictionary<string, JSONNode>();
        public override int Count { get { return Items.Count; } }
        public override JSONNode this[string key]
        {
            get { JSONNode n; return key != null && Items.TryGetValue(key, out n) ? n : JSONMissing.Instance; }
        }
        protected override IEnumerable<JSONNode> Children { get { return Items.Values; } }
    }

    // What a missing key or index gives: compares == null, reads as empty.
    public sealed class JSONMissing : JSONNode
    {
        internal static readonly JSONMissing Instance = new JSONMissing();
        private JSONMissing() { }
    }
}
