// Stand-in for the Live2D SDK's JSON reader (live2d.Json, live2d.Value) on System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace live2d
{
    public class Json
    {
        public static Value parseFromString(string json)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            return new Value(JsonDocument.Parse(json, options).RootElement);
        }
    }

    public class Value
    {
        private readonly JsonElement m_element;

        internal Value(JsonElement element)
        {
            m_element = element;
        }

        /// <summary>
        /// The member of that name, or null when this is no object or has no such member.
        /// </summary>
        public Value get(string key)
        {
            JsonElement e;
            return m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(key, out e) ? new Value(e) : null;
        }

        /// <summary>
        /// The elements of an array; defaultValue when this is no array.
        /// </summary>
        public List<Value> getVector(List<Value> defaultValue)
        {
            if (m_element.ValueKind != JsonValueKind.Array)
            {
                return defaultValue;
            }
            var list = new List<Value>();
            foreach (var e in m_element.EnumerateArray())
            {
                list.Add(new Value(e));
            }
            return list;
        }

        public int toInt()
        {
            return m_element.ValueKind == JsonValueKind.String
                ? int.Parse(m_element.GetString(), CultureInfo.InvariantCulture)
                : (int)m_element.GetDouble();
        }

        public string toString()
        {
            return m_element.ValueKind == JsonValueKind.String ? m_element.GetString() : m_element.GetRawText();
        }
    }
}
