using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Client.MiniJson.Extension
{
    /// <summary>
    /// Typed access to MiniJSON objects. Getters accept a null dictionary or a missing key and then
    /// give the type's empty value; numbers may be stored as int, long, float, double or text.
    /// </summary>
    public static class JsonHelper
    {
        public static void Set(this Dictionary<string, object> json, string key, object value)
        {
            // A null dictionary makes every setter do nothing, mirroring the getters.
            if (json != null)
            {
                json[key] = value;
            }
        }

        public static T Get<T>(this Dictionary<string, object> json, string key)
        {
            object value = Value(json, key);
            // A value already of type T is returned as it is; null never matches, so a missing key
            // ends in default(T).
            if (value is T)
            {
                return (T)value;
            }
            // Reached only when the value is a list but not already a List<object>. It is copied
            // into a new List<object>, so changes to the result do not reach the dictionary.
            if (value is IList && typeof(T) == typeof(List<object>))
            {
                return (T)(object)new List<object>(((IList)value).Cast<object>());
            }
            // Numbers and text convert into each other here: a stored long 5 read as int gives 5,
            // and a stored 12 read as string gives "12". A value that is out of range or cannot be
            // parsed throws inside ChangeType and falls through to default(T).
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            return default(T);
        }

        public static void SetString(this Dictionary<string, object> json, string key, string value)
        {
            Set(json, key, value);
        }

        public static string GetString(this Dictionary<string, object> json, string key)
        {
            object value = Value(json, key);
            // Numbers are formatted with the invariant culture, so 1.5 reads back as "1.5"
            // whatever the device locale.
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static void SetInteger(this Dictionary<string, object> json, string key, int value)
        {
            Set(json, key, value);
        }

        public static int GetInteger(this Dictionary<string, object> json, string key)
        {
            // The double is cast, which truncates toward zero: "3.7" gives 3 and -2.5 gives -2. A
            // missing key or text that is not a number gives 0.
            return (int)ToDouble(Value(json, key));
        }

        public static void SetLong(this Dictionary<string, object> json, string key, long value)
        {
            Set(json, key, value);
        }

        public static long GetLong(this Dictionary<string, object> json, string key)
        {
            object value = Value(json, key);
            long l;
            // Text is parsed as a whole long first, and stored int or long values convert
            // directly, because going through double would lose digits above 2^53.
            if (value is string && long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return l;
            }
            if (value is long || value is int)
            {
                return Convert.ToInt64(value);
            }
            // Everything else goes through double and is truncated; a stored double 7.9 gives 7.
            return (long)ToDouble(value);
        }

        public static void SetFloat(this Dictionary<string, object> json, string key, float value)
        {
            Set(json, key, value);
        }

        public static float GetFloat(this Dictionary<string, object> json, string key)
        {
            return (float)ToDouble(Value(json, key));
        }

        public static void SetBoolean(this Dictionary<string, object> json, string key, bool value)
        {
            Set(json, key, value);
        }

        public static bool GetBoolean(this Dictionary<string, object> json, string key)
        {
            object value = Value(json, key);
            if (value is bool)
            {
                return (bool)value;
            }
            bool b;
            if (value is string && bool.TryParse((string)value, out b))
            {
                return b;
            }
            return ToDouble(value) != 0;
        }

        public static void SetIntegerList(this Dictionary<string, object> json, string key, List<int> value)
        {
            // Objects boxes each element, so the stored list is a List<object>; a null list is
            // stored as null.
            Set(json, key, Objects(value));
        }

        public static List<int> GetIntegerList(this Dictionary<string, object> json, string key)
        {
            // ListOf never returns null: a missing key or a value that is not a list gives an
            // empty list. Each element is converted on its own, so one bad element becomes 0
            // instead of failing the whole list.
            return ListOf(json, key, v => (int)ToDouble(v));
        }

        public static void SetFloatList(this Dictionary<string, object> json, string key, List<float> value)
        {
            Set(json, key, Objects(value));
        }

        public static List<float> GetFloatList(this Dictionary<string, object> json, string key)
        {
            return ListOf(json, key, v => (float)ToDouble(v));
        }

        public static void SetStringList(this Dictionary<string, object> json, string key, List<string> value)
        {
            Set(json, key, Objects(value));
        }

        public static List<string> GetStringList(this Dictionary<string, object> json, string key)
        {
            // Null elements stay null instead of becoming empty text.
            return ListOf(json, key, v => v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stored as an object {"x":..,"y":..,"z":..}.
        /// </summary>
        public static void SetVector3(this Dictionary<string, object> json, string key, Vector3 value)
        {
            var v = new Dictionary<string, object>();
            v["x"] = value.x;
            v["y"] = value.y;
            v["z"] = value.z;
            Set(json, key, v);
        }

        public static Vector3 GetVector3(this Dictionary<string, object> json, string key)
        {
            // ToVector3 accepts every stored shape, so a key written by SetVector3String can also
            // be read here, and the other way round.
            return ToVector3(Value(json, key));
        }

        /// <summary>
        /// Stored as the text "x,y,z" (invariant culture, round-trip precision).
        /// </summary>
        public static void SetVector3String(this Dictionary<string, object> json, string key, Vector3 value)
        {
            // The invariant culture keeps the decimal point a dot; for example (1.5, -2, 0.25) is
            // written as "1.5,-2,0.25".
            Set(json, key, string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", value.x, value.y, value.z));
        }

        public static Vector3 GetVector3FromString(this Dictionary<string, object> json, string key)
        {
            return ToVector3(Value(json, key));
        }

        public static void SetDictionary(this Dictionary<string, object> json, string key, Dictionary<string, string> value)
        {
            // A null map is stored as null rather than skipped, which replaces any existing entry.
            Dictionary<string, object> d = null;
            if (value != null)
            {
                d = new Dictionary<string, object>();
                foreach (var item in value)
                {
                    d[item.Key] = item.Value;
                }
            }
            Set(json, key, d);
        }

        public static Dictionary<string, string> GetDictionary(this Dictionary<string, object> json, string key)
        {
            // Always returns a dictionary, empty when the key is missing or holds no object. Keys
            // are turned into text and values are formatted with the invariant culture.
            var result = new Dictionary<string, string>();
            var d = Value(json, key) as IDictionary;
            if (d != null)
            {
                foreach (DictionaryEntry item in d)
                {
                    result[item.Key.ToString()] = item.Value == null ? null : Convert.ToString(item.Value, CultureInfo.InvariantCulture);
                }
            }
            return result;
        }

        private static object Value(Dictionary<string, object> json, string key)
        {
            object value;
            // TryGetValue throws on a null key, so null keys are folded into "not found" here.
            if (json == null || key == null || !json.TryGetValue(key, out value))
            {
                return null;
            }
            return value;
        }

        private static double ToDouble(object value)
        {
            if (value == null)
            {
                return 0;
            }
            // True counts as 1, so GetInteger and GetFloat read booleans as 1 or 0.
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            if (value is string)
            {
                double d;
                // NumberStyles.Float with the invariant culture accepts "1e3" and "-2.5" but not
                // "1,5"; anything that does not parse is 0.
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            // Boxed numbers such as int, long, float or decimal convert here; a char or a DateTime
            // throws InvalidCastException and ends as 0.
            if (value is IConvertible)
            {
                try
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            return 0;
        }

        private static List<object> Objects<T>(List<T> value)
        {
            return value == null ? null : value.ConvertAll(v => (object)v);
        }

        private static List<T> ListOf<T>(Dictionary<string, object> json, string key, Func<object, T> convert)
        {
            var result = new List<T>();
            var list = Value(json, key) as IEnumerable;
            // A string is itself enumerable as characters, so it is excluded and treated as not
            // being a list.
            if (list != null && !(list is string))
            {
                foreach (object item in list)
                {
                    result.Add(convert(item));
                }
            }
            return result;
        }

        private static Vector3 ToVector3(object value)
        {
            // Dictionary's non-generic indexer returns null for a missing key, so an absent
            // component reads as 0.
            var d = value as IDictionary;
            if (d != null)
            {
                return new Vector3((float)ToDouble(d["x"]), (float)ToDouble(d["y"]), (float)ToDouble(d["z"]));
            }
            var s = value as string;
            if (s != null)
            {
                // Parentheses and spaces around the text are trimmed, so both "1,2,3" and
                // Vector3's own "(1.0, 2.0, 3.0)" parse; parts after the third are ignored.
                string[] parts = s.Trim('(', ')', ' ').Split(',');
                if (parts.Length >= 3)
                {
                    return new Vector3((float)ToDouble(parts[0].Trim()), (float)ToDouble(parts[1].Trim()), (float)ToDouble(parts[2].Trim()));
                }
                return Vector3.zero;
            }
            var l = value as IList;
            // A JSON array of at least three numbers also works, for example [1, 2, 3]; shorter
            // arrays give zero.
            if (l != null && l.Count >= 3)
            {
                return new Vector3((float)ToDouble(l[0]), (float)ToDouble(l[1]), (float)ToDouble(l[2]));
            }
            return Vector3.zero;
        }
    }
}
