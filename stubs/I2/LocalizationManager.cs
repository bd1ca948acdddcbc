// Stand-in for I2 Localization (I2.Loc.LocalizationManager): English terms from <resources>/I2Languages.json, {"terms":[{"term":"X","text":"Y"}]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly object sync = new object();
        static string loadedFrom;
        static Dictionary<string, string> terms;

        /// <summary>
        /// A miss gives false and an empty string.
        /// </summary>
        public static bool TryGetTermTranslation(string Term, out string Translation)
        {
            Translation = string.Empty;
            if (Term == null)
            {
                return false;
            }
            string text;
            if (Terms().TryGetValue(Term, out text))
            {
                Translation = text;
                return true;
            }
            return false;
        }

        static Dictionary<string, string> Terms()
        {
            string file = Path.Combine(ResourcesFolder(), "I2Languages.json");
            lock (sync)
            {
                // The file is read once per path and then cached, so edits to the same file during
                // a run are not seen. I2 instead looks terms up in its language source for the
                // current language.
                if (terms == null || loadedFrom != file)
                {
                    terms = Load(file);
                    loadedFrom = file;
                }
                return terms;
            }
        }

        static Dictionary<string, string> Load(string file)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (!File.Exists(file))
            {
                Console.WriteLine("I2 Localization: no term file " + file);
                return result;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement list;
                if (document.RootElement.TryGetProperty("terms", out list))
                {
                    foreach (JsonElement entry in list.EnumerateArray())
                    {
                        JsonElement term;
                        JsonElement text;
                        if (entry.TryGetProperty("term", out term) && entry.TryGetProperty("text", out text))
                        {
                            result[term.GetString()] = text.GetString();
                        }
                    }
                }
            }
            return result;
        }

        static string ResourcesFolder()
        {
            if (!string.IsNullOrEmpty(UnityEngine.Host.ResourcesPath))
            {
                return UnityEngine.Host.ResourcesPath;
            }
            string env = Environment.GetEnvironmentVariable("RALMENEX_RESOURCES");
            return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
        }
    }
}
