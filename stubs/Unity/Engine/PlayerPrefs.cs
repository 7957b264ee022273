// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): kept in playerprefs.json in the run folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object sync = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Path.GetFullPath(Settings.RunDir), "playerprefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = Read(path);
                    loadedFrom = path;
                }
                return values;
            }
        }

        static Dictionary<string, object> Read(string path)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty entry in section.Value.EnumerateObject())
                    {
                        if (section.Name == "int")
                        {
                            result[entry.Name] = entry.Value.GetInt32();
                        }
                        else if (section.Name == "string")
                        {
                            result[entry.Name] = entry.Value.GetString();
                        }
                    }
                }
            }
            return result;
        }

        static void Write()
        {
            Dictionary<string, Dictionary<string, object>> sections = new Dictionary<string, Dictionary<string, object>>
            {
                { "int", new Dictionary<string, object>() },
                { "string", new Dictionary<string, object>() }
            };
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string section = pair.Value is int ? "int" : "string";
                sections[section][pair.Key] = pair.Value;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string key, object value)
        {
            lock (sync)
            {
                Values[key] = value;
                // Each change rewrites the whole file at once; Unity keeps changes in memory and
                // writes them to disk only on PlayerPrefs.Save or when the application quits.
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                object value;
                return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                if (Values.Remove(key))
                {
                    Write();
                }
            }
        }
    }
}
