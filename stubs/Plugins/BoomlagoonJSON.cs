// Stand-in for the Boomlagoon JSON plug-in (not the plug-in itself): JSON objects, arrays and values in key order, parsed and written by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        public JSONValue(string s) { Type = JSONValueType.String; Str = s; }
        public JSONValue(double n) { Type = JSONValueType.Number; Number = n; }
        public JSONValue(bool b) { Type = JSONValueType.Boolean; Boolean = b; }
        public JSONValue(JSONObject o) { Type = JSONValueType.Object; Obj = o; }
        public JSONValue(JSONArray a) { Type = JSONValueType.Array; Array = a; }
        private JSONValue() { Type = JSONValueType.Null; }

        internal static JSONValue From(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object: return new JSONValue(JSONObject.From((JObject)t));
                case JTokenType.Array: return new JSONValue(JSONArray.From((JArray)t));
                case JTokenType.Integer:
                case JTokenType.Float: return new JSONValue((double)t);
                case JTokenType.Boolean: return new JSONValue((bool)t);
                case JTokenType.Null:
                case JTokenType.Undefined: return new JSONValue();
                default:
                    var v = new JSONValue((string)t);
                    double n;
                    // A number sent as text still reads as a number.
                    if (double.TryParse(v.Str, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) v.Number = n;
                    return v;
            }
        }

        internal JToken ToToken()
        {
            switch (Type)
            {
                case JSONValueType.String: return Str == null ? JValue.CreateNull() : new JValue(Str);
                case JSONValueType.Number:
                    return Math.Floor(Number) == Number && Math.Abs(Number) < 9e15 ? new JValue((long)Number) : new JValue(Number);
                case JSONValueType.Boolean: return new JValue(Boolean);
                case JSONValueType.Object: return Obj.ToToken();
                case JSONValueType.Array: return Array.ToToken();
                default: return JValue.CreateNull();
            }
        }

        internal static JToken Read(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                using (var r = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    var t = JToken.ReadFrom(r);
                    while (r.Read()) if (r.TokenType != JsonToken.Comment) return null;
                    return t;
                }
            }
            catch (JsonException) { return null; }
        }

    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

        // Null when the text is no JSON object.
        public static JSONObject Parse(string text)
        {
            var t = JSONValue.Read(text) as JObject;
            return t == null ? null : From(t);
        }

        internal static JSONObject From(JObject o)
        {
            var j = new JSONObject();
            foreach (var p in o.Properties()) j.Add(p.Name, JSONValue.From(p.Value));
            return j;
        }

        internal JObject ToToken()
        {
            var o = new JObject();
            foreach (var kv in values) o[kv.Key] = kv.Value.ToToken();
            return o;
        }

        private int IndexOf(string key) { return values.FindIndex(kv => kv.Key == key); }

        public bool ContainsKey(string key) { return IndexOf(key) >= 0; }

        public JSONValue GetValue(string key)
        {
            int i = IndexOf(key);
            return i < 0 ? null : values[i].Value;
        }

        public string GetString(string key) { var v = GetValue(key); return v == null ? null : v.Str; }
        public double GetNumber(string key) { var v = GetValue(key); return v == null ? double.NaN : v.Number; }
        public bool GetBoolean(string key) { var v = GetValue(key); return v != null && v.Boolean; }
        public JSONObject GetObject(string key) { var v = GetValue(key); return v == null ? null : v.Obj; }
        public JSONArray GetArray(string key) { var v = GetValue(key); return v == null ? null : v.Array; }

        /// <summary>
        /// A repeated key adds a second entry here, and GetValue returns the first one.
        /// Boomlagoon's JSONObject keeps one value per key, the last one added.
        /// </summary>
        public void Add(string key, JSONValue value) { values.Add(new KeyValuePair<string, JSONValue>(key, value)); }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public override string ToString() { return ToToken().ToString(Formatting.None); }
    }

    public class JSONArray
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        internal static JSONArray From(JArray a)
        {
            var j = new JSONArray();
            foreach (var t in a) j.Add(JSONValue.From(t));
            return j;
        }

        internal JArray ToToken()
        {
            var a = new JArray();
            foreach (var v in values) a.Add(v.ToToken());
            return a;
        }

        public int Length { get { return values.Count; } }
        public JSONValue this[int index] { get { return values[index]; } }
        public void Add(JSONValue value) { values.Add(value); }
        public override string ToString() { return ToToken().ToString(Formatting.None); }
    }
}
