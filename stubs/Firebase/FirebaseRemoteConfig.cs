// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, static API): defaults plus values fetched from a local JSON file (RALMENEX_REMOTE_CONFIG).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        static readonly object sync = new object();
        static readonly Dictionary<string, Dictionary<string, string>> defaults = new Dictionary<string, Dictionary<string, string>>();
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> defaultsMap, string defaultNamespace)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in defaultsMap)
            {
                object v = pair.Value;
                values[pair.Key] = v is bool ? ((bool)v ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
            }
            lock (sync)
            {
                defaults[defaultNamespace ?? string.Empty] = values;
            }
        }

        /// <summary>
        /// Reads the values file ({"key": value, ...}) into the fetched set; without a file nothing
        /// is fetched. Strings are kept as they are, other values as their JSON text.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string file = RemoteConfigStandIn.Path;
            if (string.IsNullOrEmpty(file))
            {
                file = Environment.GetEnvironmentVariable("RALMENEX_REMOTE_CONFIG");
            }
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Console.WriteLine("Firebase Remote Config: nothing fetched");
                return Task.CompletedTask;
            }
            Dictionary<string, string> values = new Dictionary<string, string>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                }
            }
            lock (sync)
            {
                fetched = values;
            }
            Console.WriteLine("Firebase Remote Config: fetched " + values.Count + " values from " + file);
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when fetched values were made current.
        /// </summary>
        public static bool ActivateFetched()
        {
            lock (sync)
            {
                if (fetched == null)
                {
                    return false;
                }
                active = fetched;
                fetched = null;
                return true;
            }
        }

        /// <summary>
        /// The current value beats the default; a missing key gives "" (LongValue 0).
        /// </summary>
        public static ConfigValue GetValue(string key, string namespace_)
        {
            lock (sync)
            {
                string value;
                Dictionary<string, string> nsDefaults;
                if (namespace_ == null && active.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                if (defaults.TryGetValue(namespace_ ?? string.Empty, out nsDefaults) && nsDefaults.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                return new ConfigValue(string.Empty);
            }
        }
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public string StringValue
        {
            get { return value ?? string.Empty; }
        }

        /// <summary>
        /// 0 when the value is not a whole number.
        /// </summary>
        public long LongValue
        {
            get
            {
                long result;
                return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
        }
    }

    public static class RemoteConfigStandIn
    {
        // Test-only: overrides the values file (RALMENEX_REMOTE_CONFIG); null uses the setting.
        public static string Path;
    }
}
