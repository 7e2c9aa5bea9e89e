// Stand-in for the SimpleJSON library, of which src/SimpleJSON/SimpleJSON.cs holds only the enums and
// no registry serves the rest: the parsing is handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Throws on text that is not JSON.</summary>
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonDocument.Parse(aJSON).RootElement); }
    }

    /// <summary>
    /// A value of a parsed document. A key or index that is not there reads as null; foreach gives an
    /// object's members, or an array's items with empty keys.
    /// </summary>
    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        public JSONNode this[string aKey] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement e) ? new JSONNode(e) : null;

        public JSONNode this[int aIndex] =>
            element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength() ? new JSONNode(element[aIndex]) : null;

        public JSONNodeType Tag
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Array: return JSONNodeType.Array;
                    case JsonValueKind.Object: return JSONNodeType.Object;
                    case JsonValueKind.String: return JSONNodeType.String;
                    case JsonValueKind.Number: return JSONNodeType.Number;
                    case JsonValueKind.True:
                    case JsonValueKind.False: return JSONNodeType.Boolean;
                    case JsonValueKind.Null: return JSONNodeType.NullValue;
                    default: return JSONNodeType.None;
                }
            }
        }

        /// <summary>A string's text, a number's or a boolean's JSON text, else empty.</summary>
        public string Value
        {
            get
            {
                switch (Tag)
                {
                    case JSONNodeType.String: return element.GetString();
                    case JSONNodeType.Number:
                    case JSONNodeType.Boolean: return element.GetRawText();
                    default: return "";
                }
            }
        }

        public int Count => this.Count<KeyValuePair<string, JSONNode>>();

        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public float AsFloat => (float)AsDouble;
        public int AsInt => (int)AsDouble;
        public bool AsBool => bool.TryParse(Value, out bool b) && b;

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            IEnumerable<KeyValuePair<string, JsonElement>> items =
                element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Select(p => new KeyValuePair<string, JsonElement>(p.Name, p.Value)) :
                element.ValueKind == JsonValueKind.Array ? element.EnumerateArray().Select(e => new KeyValuePair<string, JsonElement>("", e)) :
                Enumerable.Empty<KeyValuePair<string, JsonElement>>();
            return items.Select(p => new KeyValuePair<string, JSONNode>(p.Key, new JSONNode(p.Value))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
