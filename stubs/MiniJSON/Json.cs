// Stand-in for MiniJSON (a Unity asset script, not available here). Parsing is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        // Objects -> Dictionary<string, object>, arrays -> List<object>, integers -> long, reals -> double,
        // strings, bools, null. Text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), options))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    // A number with e or E but no point, or an integer too large for long, gives a
                    // double here. MiniJSON decides only by the point and returns the failed long
                    // parse, 0, in those cases.
                    if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        static void SerializeValue(object value, StringBuilder builder)
        {
            string asStr;
            IList asList;
            IDictionary asDict;
            if (value == null) builder.Append("null");
            else if ((asStr = value as string) != null) SerializeString(asStr, builder);
            else if (value is bool) builder.Append((bool)value ? "true" : "false");
            else if ((asList = value as IList) != null) SerializeArray(asList, builder);
            else if ((asDict = value as IDictionary) != null) SerializeObject(asDict, builder);
            else if (value is char) SerializeString(new string((char)value, 1), builder);
            else SerializeOther(value, builder);
        }

        static void SerializeObject(IDictionary obj, StringBuilder builder)
        {
            bool first = true;
            builder.Append('{');
            foreach (object key in obj.Keys)
            {
                if (!first) builder.Append(',');
                SerializeString(key.ToString(), builder);
                builder.Append(':');
                SerializeValue(obj[key], builder);
                first = false;
            }
            builder.Append('}');
        }

        static void SerializeArray(IList array, StringBuilder builder)
        {
            builder.Append('[');
            bool first = true;
            foreach (object obj in array)
            {
                if (!first) builder.Append(',');
                SerializeValue(obj, builder);
                first = false;
            }
            builder.Append(']');
        }

        static void SerializeString(string str, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c >= 32 && c <= 126) builder.Append(c);
                        else builder.Append("\\u").Append(((int)c).ToString("x4"));
                        break;
                }
            }
            builder.Append('"');
        }

        static void SerializeOther(object value, StringBuilder builder)
        {
            // An enum is written here as its integer. MiniJSON has no enum case and writes the
            // enum's ToString name as a JSON string.
            if (value is float) builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is double || value is decimal) builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is Enum) builder.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            else SerializeString(value.ToString(), builder);
        }
    }
}
