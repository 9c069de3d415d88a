// Stand-in for the System.Json library (not served here): only the members this app calls;
// parsing is done by Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Json
{
    /// <summary>
    /// A JSON object, array, string, number or boolean. As in System.Json, a JSON null is not a
    /// value: indexing gives a C# null for it.
    /// </summary>
    public class JsonValue
    {
        private readonly JToken m_Token;

        private JsonValue(JToken token)
        {
            m_Token = token;
        }

        /// <summary>
        /// Parses the whole text; anything after the first value is an error. Strings stay
        /// strings (no date detection) and fractions keep their literal digits.
        /// </summary>
        public static JsonValue Parse(string jsonString)
        {
            if (jsonString == null)
            {
                throw new ArgumentNullException("jsonString");
            }

            using (JsonTextReader reader = new JsonTextReader(new StringReader(jsonString)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;

                JToken token = JToken.ReadFrom(reader);

                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        throw new ArgumentException("Extra text after the JSON value at position " + reader.LinePosition + ".");
                    }
                }

                return Wrap(token);
            }
        }

        private static JsonValue Wrap(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return new JsonValue(token);
        }

        /// <summary>
        /// Object member; a missing key throws KeyNotFoundException.
        /// </summary>
        public JsonValue this[string key]
        {
            get
            {
                JObject obj = AsObject();
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                JToken child;
                if (!obj.TryGetValue(key, StringComparison.Ordinal, out child))
                {
                    throw new KeyNotFoundException("The given key '" + key + "' was not present in the dictionary.");
                }
                return Wrap(child);
            }
        }

        /// <summary>
        /// Array element; an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public JsonValue this[int index]
        {
            get
            {
                JArray array = m_Token as JArray;
                if (array == null)
                {
                    throw new InvalidOperationException("The JSON value is not an array.");
                }
                if (index < 0 || index >= array.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return Wrap(array[index]);
            }
        }

        /// <summary>
        /// Number of members of an object or elements of an array.
        /// </summary>
        public int Count
        {
            get
            {
                JContainer container = m_Token as JContainer;
                if (container == null)
                {
                    throw new InvalidOperationException("The JSON value is not an object or an array.");
                }
                return container.Count;
            }
        }

        public bool ContainsKey(string key)
        {
            JObject obj = AsObject();
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            JToken child;
            return obj.TryGetValue(key, StringComparison.Ordinal, out child);
        }

        private JObject AsObject()
        {
            JObject obj = m_Token as JObject;
            if (obj == null)
            {
                throw new InvalidOperationException("The JSON value is not an object.");
            }
            return obj;
        }

        /// <summary>
        /// The JSON text: a number gives its literal, a string its quoted form, an object or
        /// array its compact JSON.
        /// </summary>
        public override string ToString()
        {
            return m_Token.ToString(Formatting.None);
        }

        /// <summary>
        /// Only a JSON string converts; a number, boolean, object or array throws
        /// InvalidCastException. A null value gives null.
        /// </summary>
        public static implicit operator string(JsonValue value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.m_Token.Type != JTokenType.String)
            {
                throw new InvalidCastException("Unable to cast a JSON " + value.m_Token.Type + " to string.");
            }
            return (string)((JValue)value.m_Token).Value;
        }

        public static implicit operator JsonValue(string value)
        {
            return new JsonValue(new JValue(value));
        }

        /// <summary>
        /// Only a JSON boolean converts; a string "true" or the number 1 throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator bool(JsonValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.m_Token.Type != JTokenType.Boolean)
            {
                throw new InvalidCastException("Unable to cast a JSON " + value.m_Token.Type + " to bool.");
            }
            return (bool)((JValue)value.m_Token).Value;
        }
    }
}
