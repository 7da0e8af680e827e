// Stand-in for Org.Json (org.json on Android): JSONObject and JSONException over System.Text.Json.
using System;
using System.Text.Json.Nodes;

namespace Org.Json
{
    public class JSONException : Exception
    {
        public JSONException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class JSONObject
    {
        readonly JsonObject values;

        public JSONObject() { values = new JsonObject(); }

        public JSONObject(string json)
        {
            try { values = JsonNode.Parse(json) as JsonObject; }
            catch (Exception e) { throw new JSONException(e.Message, e); }
            if (values == null) throw new JSONException("Value is not a JSON object");
        }

        public JSONObject Put(string name, string value)
        {
            // A null value is stored as JSON null and printed by ToString, while Android's put
            // removes the name.
            values[name] = value;
            return this;
        }

        public string GetString(string name)
        {
            var node = values[name] ?? throw new JSONException("No value for " + name);
            return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
        }

        public override string ToString() => values.ToJsonString();
    }
}
