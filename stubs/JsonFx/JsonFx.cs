// Stand-in for JsonFx (JsonFx.Json reader and writer), built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json
{
    /// <summary>
    /// Reads JSON as JsonFx does: an object becomes Dictionary&lt;string,object&gt;; an array whose items
    /// all share one type becomes an array of that type (int[], string[], Dictionary&lt;string,object&gt;[] ...),
    /// any other array object[]; an integral number becomes int (long when too big), any other number double.
    /// </summary>
    public static class JsonReader
    {
        static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>
        /// Unlike JsonFx, which can coerce the parsed value into other types (filling a class's
        /// fields from an object, for example), this stub only casts what it built, so T must be
        /// that exact type or one of its bases, such as object, Dictionary&lt;string,object&gt; or
        /// int[]; any other T throws InvalidCastException.
        /// </summary>
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return default(T);
            using (JsonDocument doc = JsonDocument.Parse(value, s_options))
            {
                object result = ToObject(doc.RootElement);
                return result == null ? default(T) : (T)result;
            }
        }

        internal static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dic[p.Name] = ToObject(p.Value);
                    return dic;
                case JsonValueKind.Array:
                    return ToArray(e);
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    int i;
                    if (e.TryGetInt32(out i))
                        return i;
                    long l;
                    if (e.TryGetInt64(out l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static Array ToArray(JsonElement e)
        {
            List<object> items = new List<object>();
            foreach (JsonElement item in e.EnumerateArray())
                items.Add(ToObject(item));

            Type type = null;
            foreach (object item in items)
            {
                Type t = item == null ? null : item.GetType();
                if (t == null || (type != null && t != type))
                {
                    type = typeof(object);
                    break;
                }
                type = t;
            }

            Array result = Array.CreateInstance(type ?? typeof(object), items.Count);
            for (int n = 0; n < items.Count; n++)
                result.SetValue(items[n], n);
            return result;
        }
    }

    /// <summary>
    /// Writes dictionaries, arrays and lists, strings, numbers, booleans, enums (by name) and null as
    /// compact JSON that JsonReader reads back to the same values.
    /// </summary>
    public static class JsonWriter
    {
        static readonly JsonWriterOptions s_options = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string Serialize(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, s_options))
                    Write(writer, value);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Values of other types make this stub throw NotSupportedException, whereas JsonFx writes
        /// any other object as a JSON object of its public fields and properties.
        /// </summary>
        internal static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
                w.WriteNullValue();
            else if (value is string s)
                w.WriteStringValue(s);
            else if (value is bool b)
                w.WriteBooleanValue(b);
            else if (value is Enum)
                w.WriteStringValue(value.ToString());
            else if (value is int || value is long || value is short || value is sbyte || value is byte || value is ushort || value is uint)
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (value is ulong ul)
                w.WriteNumberValue(ul);
            else if (value is float f)
                w.WriteNumberValue(f);
            else if (value is double d)
                w.WriteNumberValue(d);
            else if (value is decimal m)
                w.WriteNumberValue(m);
            else if (value is char c)
                w.WriteStringValue(c.ToString());
            else if (value is IDictionary dic)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dic)
                {
                    w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IEnumerable list)
            {
                w.WriteStartArray();
                foreach (object item in list)
                    Write(w, item);
                w.WriteEndArray();
            }
            else
                throw new NotSupportedException("JsonWriter stand-in cannot write " + value.GetType());
        }
    }
}
