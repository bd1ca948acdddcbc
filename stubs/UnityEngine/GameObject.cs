// Stand-in for UnityEngine (engine core): GameObject, a named, activatable holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformRef;
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] private string tagField = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Runtime.objects.Add(this);
            Attach(transformType);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public string tag
        {
            get { return tagField; }
            // This stub stores any string as the tag, while Unity rejects a tag that is not
            // defined in the Tag Manager.
            set { tagField = value; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    GameObject go = t.gameObject;
                    if (!go.activeSelfField || go.isPrefab)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfField = value;
            Runtime.ActivationChanged(this, was);
        }

        // Adds a component without running any message (cloning, transform swap).
        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObjectRef = this;
            Transform t = component as Transform;
            if (t != null)
            {
                if (transformRef != null)
                {
                    t.CopyPlacement(transformRef);
                    components[0] = t;
                    transformRef.destroyed = true;
                }
                else
                {
                    components.Insert(0, t);
                }
                transformRef = t;
            }
            else
            {
                components.Add(component);
                Runtime.components.Add(component);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed)
            {
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return transformRef;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = Attach(componentType);
            Runtime.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            Collect(this, typeof(T), true, false, result);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, typeof(T), includeInactive, true, result);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            Collect(this, typeof(T), false, true, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, Type type, bool includeInactive, bool deep, List<T> result)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelfField))
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    result.Add((T)(object)c);
                }
            }
            if (deep)
            {
                foreach (Transform child in go.transformRef.children)
                {
                    Collect(child.gameObject, type, includeInactive, true, result);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            Runtime.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Runtime.SendMessage(this, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Runtime.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parentRef != null && t.parentRef.name == parts[i - 1])
                {
                    t = t.parentRef;
                    i--;
                }
                if (i == 0)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
