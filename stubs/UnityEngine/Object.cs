// Stand-in for UnityEngine (engine core): Object, the base of every engine object, with Unity-null.
using System;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;

        [NonSerialized] internal bool destroyed;
        [NonSerialized] private readonly int instanceId;
        [NonSerialized] private string objectName = "";
        [NonSerialized] private HideFlags flags;

        public Object()
        {
            instanceId = Interlocked.Increment(ref lastInstanceId);
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public HideFlags hideFlags
        {
            get { return flags; }
            set { flags = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, o);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        private static bool Same(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            return Same(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !Same(x, y);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Runtime.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Runtime.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static void Destroy(Object obj)
        {
            Runtime.Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (component != null)
            {
                go = component.gameObject;
            }
            if (go != null)
            {
                // This stub marks the root of the object's hierarchy, so a child or its component
                // keeps the whole tree alive, whereas Unity's DontDestroyOnLoad works only on a
                // root GameObject and logs a warning for a child.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return Runtime.FindObjectOfType(type);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Runtime.FindObjectOfType(typeof(T));
        }
    }
}
