// Working replacement for the SimpleJSON library, written from the scripts' calls: parsing and
// writing are handed on to System.Text.Json. As in SimpleJSON, a key or index that is read but not
// there gives a node that creates itself, and any object or array above it, when it is set. It is
// not SimpleJSON's code; see README.md.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            JsonNode node = JsonNode.Parse(aJSON);
            return node == null ? null : new JSONNode(node, null, null, -1);
        }
    }

    public class JSONNode
    {
        private JsonNode _node;
        private readonly JSONNode _parent;
        private readonly string _key;
        private readonly int _index;

        internal JSONNode(JsonNode node, JSONNode parent, string key, int index)
        {
            _node = node;
            _parent = parent;
            _key = key;
            _index = index;
        }

        public JSONNode this[string aKey] => new JSONNode(_node is JsonObject o && o.TryGetPropertyValue(aKey, out JsonNode child) ? child : null, this, aKey, -1);

        public JSONNode this[int aIndex] => new JSONNode(_node is JsonArray a && aIndex < a.Count ? a[aIndex] : null, this, null, aIndex);

        public int Count => _node is JsonArray a ? a.Count : _node is JsonObject o ? o.Count : 0;

        public int AsInt
        {
            get => _node is JsonValue v && double.TryParse(v.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            set => Set(JsonValue.Create(value));
        }

        public bool AsBool
        {
            get => _node is JsonValue v && v.GetValueKind() == JsonValueKind.True;
            set => Set(JsonValue.Create(value));
        }

        private void Set(JsonNode value)
        {
            _node = value;
            if (_key != null)
            {
                _parent.Container(new JsonObject())[_key] = value;
                return;
            }
            JsonArray array = _parent.Container(new JsonArray());
            while (array.Count < _index)
            {
                array.Add(null);
            }
            if (_index < array.Count)
            {
                array[_index] = value;
            }
            else
            {
                array.Add(value);
            }
        }

        private T Container<T>(T empty) where T : JsonNode
        {
            if (_node is T container)
            {
                return container;
            }
            Set(empty);
            return empty;
        }

        public override string ToString() => _node?.ToJsonString() ?? string.Empty;
    }
}
