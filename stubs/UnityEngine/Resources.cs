// Stand-in for UnityEngine (engine core): Resources, JSON asset files or objects the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // An asset is <root>/<path>.json read with JsonUtility's rules into a new ScriptableObject of the asked type,
    // or of the class named by a top-level "m_Script" key; its name is the file name. A field of an asset type holds
    // that asset's Resources path. Root: Host.ResourcesPath, else env RALMENEX_RESOURCES, else <app dir>/Resources.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> scriptTypes = new Dictionary<string, Type>();

        private static string Root
        {
            get
            {
                string root = Host.ResourcesPath;
                if (string.IsNullOrEmpty(root))
                {
                    root = Environment.GetEnvironmentVariable("RALMENEX_RESOURCES");
                }
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(AppContext.BaseDirectory, "Resources");
                }
                return root;
            }
        }

        internal static void Register(string path, Object obj)
        {
            registered[path] = obj;
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object obj;
            if (registered.TryGetValue(path, out obj) || loaded.TryGetValue(path, out obj))
            {
                return Fit(obj, systemTypeInstance);
            }
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            JsonElement root;
            if (!Serialization.TryParse(File.ReadAllText(file), out root))
            {
                Debug.LogError("Resources: unreadable asset " + file);
                return null;
            }
            JsonElement script;
            Type type = systemTypeInstance;
            if (root.TryGetProperty("m_Script", out script) && script.ValueKind == JsonValueKind.String)
            {
                type = ScriptType(script.GetString());
                if (type == null)
                {
                    Debug.LogError("Resources: no ScriptableObject class " + script.GetString() + " for " + path);
                    return null;
                }
            }
            else if (IsArt(type))
            {
                // The file's contents are not read for art: a blank placeholder named after the
                // path stands in, where Unity loads the real sprite, clip or texture.
                return LoadPlaceholder(path, type);
            }
            if (type.IsAbstract || type == typeof(ScriptableObject) || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = LastPart(path);
            loaded[path] = asset;
            Serialization.ReadObject(root, asset, true);
            return Fit(asset, systemTypeInstance);
        }

        // A reference from inside an asset: missing art becomes a blank placeholder named after the path.
        internal static Object LoadReferenced(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Object obj = Load(path, type);
            return obj == null && IsArt(type) ? LoadPlaceholder(path, type) : obj;
        }

        private static Object LoadPlaceholder(string path, Type type)
        {
            Object obj = Placeholder(type, LastPart(path));
            loaded[path] = obj;
            return obj;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here and the cache keeps every loaded asset, whereas Unity frees
            // assets that nothing references.
            return new AsyncOperation();
        }

        private static Object Fit(Object obj, Type type)
        {
            if (!obj)
            {
                return null;
            }
            if (type.IsInstanceOfType(obj))
            {
                return obj;
            }
            GameObject go = obj as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static bool IsArt(Type type)
        {
            return type == typeof(Sprite) || type == typeof(AudioClip) || typeof(Texture).IsAssignableFrom(type);
        }

        internal static Object Placeholder(Type type, string name)
        {
            Object obj;
            if (type == typeof(Sprite))
            {
                obj = new Sprite(new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(AudioClip))
            {
                obj = (Object)Activator.CreateInstance(typeof(AudioClip), true);
            }
            else if (typeof(Texture).IsAssignableFrom(type))
            {
                obj = new Texture2D();
            }
            else
            {
                throw new ArgumentException("No placeholder for " + type.Name);
            }
            obj.name = name;
            return obj;
        }

        private static Type ScriptType(string name)
        {
            Type found;
            if (scriptTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(ScriptableObject).IsAssignableFrom(t))
                    {
                        scriptTypes[name] = t;
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
