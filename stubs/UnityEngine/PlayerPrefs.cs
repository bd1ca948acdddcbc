// Stand-in for UnityEngine (engine core): PlayerPrefs, typed values kept in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    // File: {"int": {key: n}, "string": {key: "s"}} at Host.PlayerPrefsPath,
    // else env RALMENEX_PREFS, else PlayerPrefs.json in the working directory.
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;

        internal static string FilePath
        {
            get
            {
                string path = Host.PlayerPrefsPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("RALMENEX_PREFS");
                }
                if (string.IsNullOrEmpty(path))
                {
                    path = "PlayerPrefs.json";
                }
                return Path.GetFullPath(path);
            }
        }

        internal static void Unload()
        {
            lock (gate)
            {
                values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                        if (root != null)
                        {
                            Load(root["int"] as JsonObject, n => n.GetValue<int>());
                            Load(root["string"] as JsonObject, n => n.GetValue<string>());
                        }
                    }
                }
                return values;
            }
        }

        private static void Load(JsonObject section, Func<JsonNode, object> read)
        {
            if (section == null)
            {
                return;
            }
            foreach (KeyValuePair<string, JsonNode> pair in section)
            {
                values[pair.Key] = read(pair.Value);
            }
        }

        private static void Write()
        {
            JsonObject ints = new JsonObject();
            JsonObject strings = new JsonObject();
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (pair.Value is int)
                {
                    ints[pair.Key] = (int)pair.Value;
                }
                else
                {
                    strings[pair.Key] = (string)pair.Value;
                }
            }
            JsonObject root = new JsonObject();
            root["int"] = ints;
            root["string"] = strings;
            string path = FilePath;
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.WriteIndented = true;
            options.Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            // Written beside the file, then moved over it: a program ended mid-save leaves the previous file whole.
            File.WriteAllText(path + ".tmp", root.ToJsonString(options));
            File.Move(path + ".tmp", path, true);
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                object value;
                return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (gate)
            {
                Values[key] = value;
                // Each change is written to the file at once, so Save only rewrites what is
                // already on disk; Unity keeps changes in memory and writes them on Save or when
                // the application quits.
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values.Remove(key))
                {
                    Write();
                }
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Write();
            }
        }
    }
}
