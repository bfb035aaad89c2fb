// Stand-in for the SimpleJSON plug-in (the real one can't be had here), built on System.Text.Json,
// with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The root node, or null when the text is empty or not JSON.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    return JSONNode.FromElement(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A missing key or index gives a node that compares equal to null yet reads as "", 0 and false;
    /// present nodes compare by reference.
    /// </summary>
    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        public virtual JSONNode this[string key] { get { return JSONMissing.Instance; } }
        public virtual JSONNode this[int index] { get { return JSONMissing.Instance; } }
        public virtual string Value { get { return string.Empty; } }
        public virtual int Count { get { return 0; } }
        protected virtual IEnumerable<JSONNode> Children { get { return Array.Empty<JSONNode>(); } }

        /// <summary>A fractional number is truncated; anything that is not a number gives 0.</summary>
        public int AsInt
        {
            get
            {
                double number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool value;
                // Text that is neither "true" nor "false" (ignoring case), such as "1" or "yes",
                // gives false in this stub, unlike SimpleJSON, which reads any non-empty text that
                // is not a boolean as true.
                return bool.TryParse(Value, out value) && value;
            }
        }

        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static bool IsNull(object node)
        {
            return node == null || node is JSONMissing;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            return (IsNull(a) && IsNull(b)) || ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }

        internal static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass node = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        node.items[property.Name] = FromElement(property.Value);
                    }
                    return node;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement child in element.EnumerateArray())
                    {
                        array.items.Add(FromElement(child));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Null:
                    return new JSONData(string.Empty);
                default:
                    // Numbers keep their text; true and false read as "true" and "false".
                    return new JSONData(element.GetRawText());
            }
        }
    }

    public class JSONData : JSONNode
    {
        private readonly string m_Value;

        public JSONData(string value)
        {
            m_Value = value;
        }

        public override string Value { get { return m_Value; } }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override int Count { get { return items.Count; } }
        protected override IEnumerable<JSONNode> Children { get { return items; } }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : JSONMissing.Instance; }
        }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override int Count { get { return items.Count; } }
        protected override IEnumerable<JSONNode> Children { get { return items.Values; } }

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return key != null && items.TryGetValue(key, out node) ? node : JSONMissing.Instance;
            }
        }
    }

    /// <summary>What a missing key or index gives.</summary>
    public sealed class JSONMissing : JSONNode
    {
        internal static readonly JSONMissing Instance = new JSONMissing();

        private JSONMissing()
        {
        }
    }
}
