// Stand-in for UnityEngine (downloads): WWW over file:// and http(s)://, Unity's bundle cache, and asset bundles
// (a bundle file is a plain text list of the asset names it holds, one a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string urlField;
        private readonly int cacheGeneration = Caching.Generation;
        private volatile bool done;
        private byte[] data;
        private string errorField;
        private Texture2D textureField;
        private AssetBundle bundleField;

        public WWW(string url) : this(url, -1)
        {
        }

        private WWW(string url, int version)
        {
            urlField = url;
            byte[] cached;
            if (version >= 0 && Caching.TryGet(url, version, out cached))
            {
                data = cached;
                done = true;
                return;
            }
            Task.Run(() => Fetch(version));
        }

        // A cached url and version is served from the cache; otherwise it is downloaded and, on success, cached.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, version);
        }

        private async Task Fetch(int version)
        {
            try
            {
                if (urlField.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = urlField.Substring("file://".Length);
                    if (File.Exists(path))
                    {
                        data = await File.ReadAllBytesAsync(path);
                    }
                    else
                    {
                        errorField = "Couldn't open file " + path;
                    }
                }
                else if (urlField.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    || urlField.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage response = await client.GetAsync(urlField))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    errorField = "<url> malformed";
                }
                if (errorField == null && version >= 0)
                {
                    Caching.Store(urlField, version, data, cacheGeneration);
                }
            }
            catch (Exception e)
            {
                errorField = e.Message;
            }
            done = true;
        }

        public string url
        {
            get { return urlField; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? errorField : null; }
        }

        // A blank placeholder texture (the bytes are not decoded).
        public Texture2D texture
        {
            get
            {
                if (textureField == null && done)
                {
                    textureField = new Texture2D();
                }
                return textureField;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundleField == null && done && errorField == null && data != null)
                {
                    bundleField = new AssetBundle(Encoding.UTF8.GetString(data));
                }
                return bundleField;
            }
        }

        /// <summary>
        /// Does nothing here: an unfinished download keeps running and its bytes stay held, while
        /// Unity's Dispose aborts an ongoing download.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class Caching
    {
        private static readonly object gate = new object();
        private static Dictionary<string, byte[]> entries;
        private static int generation;

        public static bool ready
        {
            get { return true; }
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (gate)
            {
                return Entries.ContainsKey(Key(url, version));
            }
        }

        internal static bool TryGet(string url, int version, out byte[] data)
        {
            lock (gate)
            {
                return Entries.TryGetValue(Key(url, version), out data);
            }
        }

        internal static int Generation
        {
            get
            {
                lock (gate)
                {
                    return generation;
                }
            }
        }

        // A download begun before the cache was last unloaded (Host.Reset, another PlayerPrefs file) is not stored.
        internal static void Store(string url, int version, byte[] data, int since)
        {
            lock (gate)
            {
                if (since != generation)
                {
                    return;
                }
                Entries[Key(url, version)] = data;
                JsonObject index = new JsonObject();
                foreach (KeyValuePair<string, byte[]> pair in entries)
                {
                    index[pair.Key] = Convert.ToBase64String(pair.Value);
                }
                File.WriteAllText(IndexPath, index.ToJsonString());
            }
        }

        internal static void Unload()
        {
            lock (gate)
            {
                entries = null;
                generation++;
            }
        }

        private static string Key(string url, int version)
        {
            return version + "|" + url;
        }

        // Kept next to the PlayerPrefs file: <prefs name>.cache.json.
        private static string IndexPath
        {
            get
            {
                string prefs = PlayerPrefs.FilePath;
                return Path.Combine(Path.GetDirectoryName(prefs), Path.GetFileNameWithoutExtension(prefs) + ".cache.json");
            }
        }

        private static Dictionary<string, byte[]> Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = new Dictionary<string, byte[]>();
                    string path = IndexPath;
                    JsonObject index = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject : null;
                    if (index != null)
                    {
                        foreach (KeyValuePair<string, JsonNode> pair in index)
                        {
                            entries[pair.Key] = Convert.FromBase64String(pair.Value.GetValue<string>());
                        }
                    }
                }
                return entries;
            }
        }
    }

    public sealed class AssetBundle : Object
    {
        private readonly List<string> names = new List<string>();
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundle(string list)
        {
            foreach (string line in list.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    names.Add(line.Trim());
                }
            }
        }

        // A listed asset is a blank placeholder of that name; names match without case, by full name or file name.
        public T LoadAsset<T>(string name) where T : Object
        {
            Object asset;
            if (destroyed || name == null)
            {
                return null;
            }
            if (!assets.TryGetValue(name, out asset))
            {
                if (!names.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(n), name, StringComparison.OrdinalIgnoreCase)))
                {
                    return null;
                }
                asset = Resources.Placeholder(typeof(T), name);
                assets[name] = asset;
            }
            return asset as T;
        }

        // Unload(false) keeps the assets already loaded; Unload(true) destroys them too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values)
                {
                    if (asset != null)
                    {
                        asset.destroyed = true;
                    }
                }
            }
            destroyed = true;
        }
    }
}
