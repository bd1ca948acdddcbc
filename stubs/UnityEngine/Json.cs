// Stand-in for UnityEngine (engine core): Unity's serialization rules (Instantiate copies, JsonUtility, JSON assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions();
            options.Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                Serialization.WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        // Empty or unparsable text gives null (the game's callers fall back to their defaults).
        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            JsonElement root;
            // Text that fails to parse only logs a warning here and returns the default, while
            // Unity's JsonUtility throws an ArgumentException for malformed JSON.
            if (!Serialization.TryParse(json, out root))
            {
                return default(T);
            }
            return (T)Serialization.ReadObject(root, Serialization.NewData(typeof(T)), false);
        }
    }

    internal static class Serialization
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static bool TryParse(string json, out JsonElement root)
        {
            root = default(JsonElement);
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    root = document.RootElement.Clone();
                }
            }
            catch (JsonException e)
            {
                Debug.LogWarning("JSON parse error: " + e.Message);
                return false;
            }
            return root.ValueKind == JsonValueKind.Object;
        }

        // A new instance of a data class: its parameterless constructor (public or not) runs when it has one.
        internal static object NewData(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // Serialized fields, base class first: public or [SerializeField], not [NonSerialized], of a serializable type.
        // The stand-in's own classes keep all their fields but [NonSerialized] ones.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                FieldInfo[] fields;
                if (fieldCache.TryGetValue(type, out fields))
                {
                    return fields;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly && (t.Namespace == "UnityEngine" || t.Namespace == "UnityEngine.UI");
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly)
                        {
                            continue;
                        }
                        if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
                return fields;
            }
        }

        private static bool IsSimple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static bool IsCustom(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsArray
                || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsSerializable(Type t)
        {
            if (IsSimple(t) || typeof(Object).IsAssignableFrom(t) || IsCustom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            return element != null && ElementType(element) == null
                && (IsSimple(element) || typeof(Object).IsAssignableFrom(element) || IsCustom(element));
        }

        // ---- Copy (Instantiate) ----

        internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        // Object references inside the copied hierarchy are remapped; lists, arrays and data classes are deep-copied.
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (IsSimple(type) || depth > MaxDepth)
            {
                return value;
            }
            if (ElementType(type) != null)
            {
                List<object> items = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    items.Add(CopyValue(item, map, depth + 1));
                }
                return Sequence(type, items);
            }
            if (IsCustom(type))
            {
                object copy = NewData(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // An array or List<> of the given type holding the items.
        private static object Sequence(Type type, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        // ---- Serialize in place (the editor saving an asset) ----

        // Unity's serializer leaves no data-class, list or array field null: each becomes an empty one.
        internal static void FillNulls(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                bool custom = IsCustom(f.FieldType);
                Type element = ElementType(f.FieldType);
                object value = f.GetValue(target);
                if (value == null && (custom || element != null))
                {
                    value = custom ? NewData(f.FieldType) : Sequence(f.FieldType, new List<object>());
                    f.SetValue(target, value);
                }
                if (value == null || depth >= MaxDepth)
                {
                    continue;
                }
                if (custom)
                {
                    FillNulls(value, depth + 1);
                }
                else if (element != null && IsCustom(element))
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (item != null)
                        {
                            FillNulls(item, depth + 1);
                        }
                    }
                }
            }
        }

        // ---- JSON write ----

        internal static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    writer.WriteNumberValue(0);
                }
                else if (type == typeof(float))
                {
                    writer.WriteNumberValue((float)value);
                }
                else
                {
                    writer.WriteNumberValue(d);
                }
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                if (type == typeof(ulong) || (type.IsEnum && Enum.GetUnderlyingType(type) == typeof(ulong)))
                {
                    writer.WriteNumberValue(Convert.ToUInt64(value));
                }
                else
                {
                    writer.WriteNumberValue(Convert.ToInt64(value));
                }
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", value is Object && (Object)value ? ((Object)value).GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            else if (ElementType(type) != null)
            {
                Type element = ElementType(type);
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, element, depth + 1);
                    }
                }
                writer.WriteEndArray();
            }
            else if (IsCustom(type) || type.IsValueType)
            {
                WriteObject(writer, value ?? NewData(type), depth + 1);
            }
            else
            {
                writer.WriteNullValue();
            }
        }

        // ---- JSON read ----

        // Fills the serialized fields present in the JSON object; missing keys keep their values.
        // With asAsset, a field of an asset type holds the asset's Resources path.
        internal static object ReadObject(JsonElement element, object target, bool asAsset, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement value;
                if (element.TryGetProperty(f.Name, out value))
                {
                    bool ok;
                    object result = ReadValue(value, f.FieldType, f.GetValue(target), asAsset, depth, out ok);
                    if (ok)
                    {
                        f.SetValue(target, result);
                    }
                }
            }
            return target;
        }

        private static object ReadValue(JsonElement e, Type type, object existing, bool asAsset, int depth, out bool ok)
        {
            ok = true;
            JsonValueKind kind = e.ValueKind;
            if (type == typeof(string))
            {
                if (kind == JsonValueKind.String)
                {
                    return e.GetString();
                }
                if (kind == JsonValueKind.Null)
                {
                    return null;
                }
            }
            else if (type == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    return kind == JsonValueKind.True;
                }
                if (kind == JsonValueKind.Number)
                {
                    return e.GetDouble() != 0;
                }
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                if (kind == JsonValueKind.Number)
                {
                    if (type == typeof(float) || type == typeof(double))
                    {
                        return Convert.ChangeType(e.GetDouble(), type);
                    }
                    long n;
                    if (!e.TryGetInt64(out n))
                    {
                        n = (long)e.GetDouble();
                    }
                    return type.IsEnum ? Enum.ToObject(type, n) : Convert.ChangeType(n, type);
                }
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                if (asAsset && kind == JsonValueKind.String)
                {
                    return Resources.LoadReferenced(e.GetString(), type);
                }
                if (asAsset && kind == JsonValueKind.Null)
                {
                    return null;
                }
            }
            else if (ElementType(type) != null)
            {
                if (kind == JsonValueKind.Array && depth <= MaxDepth)
                {
                    Type element = ElementType(type);
                    List<object> items = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        bool itemOk;
                        object value = ReadValue(item, element, null, asAsset, depth + 1, out itemOk);
                        items.Add(itemOk ? value : (element.IsValueType ? Activator.CreateInstance(element) : null));
                    }
                    return Sequence(type, items);
                }
            }
            else if (IsCustom(type) || type.IsValueType)
            {
                if (kind == JsonValueKind.Object && depth <= MaxDepth)
                {
                    return ReadObject(e, existing ?? NewData(type), asAsset, depth + 1);
                }
            }
            ok = false;
            return null;
        }
    }
}
