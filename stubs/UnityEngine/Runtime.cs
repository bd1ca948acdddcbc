// Stand-in for UnityEngine (engine core): the player loop — object registries, messages, cloning, destruction, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        private sealed class Messages
        {
            /// <summary>
            /// Only these seven messages are ever dispatched; Unity's player loop also sends
            /// FixedUpdate, LateUpdate, OnGUI and the physics and rendering messages, which a
            /// behaviour never receives here.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationFocus;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string pendingScene;

        internal static int frameCount;
        internal static double time;
        internal static double unscaledTime;
        internal static float deltaTime;
        internal static float unscaledDeltaTime;
        internal static float timeScale = 1f;
        internal static bool inFrame;
        internal static bool endOfFrame;

        // Finds a method by name on the runtime type or its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name, bool preferOneArgument)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == (preferOneArgument ? 1 : 0))
                    {
                        return m;
                    }
                    if (count <= 1 && fallback == null)
                    {
                        fallback = m;
                    }
                }
            }
            return fallback;
        }

        // A message method with exactly this many parameters, or null.
        private static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            MethodInfo method = FindMethod(type, name, parameters == 1);
            return method != null && method.GetParameters().Length == parameters ? method : null;
        }

        private static Messages MessagesOf(Type type)
        {
            Messages m;
            if (!messages.TryGetValue(type, out m))
            {
                m = new Messages();
                m.Awake = FindMessage(type, "Awake", 0);
                m.OnEnable = FindMessage(type, "OnEnable", 0);
                m.Start = FindMessage(type, "Start", 0);
                m.Update = FindMessage(type, "Update", 0);
                m.OnDisable = FindMessage(type, "OnDisable", 0);
                m.OnDestroy = FindMessage(type, "OnDestroy", 0);
                m.OnApplicationFocus = FindMessage(type, "OnApplicationFocus", 1);
                messages[type] = m;
            }
            return m;
        }

        // Calls a method; an exception is logged, as the player does, and the frame goes on.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void Message(MonoBehaviour behaviour, MethodInfo method)
        {
            object result = Call(behaviour, method, null);
            if (result is IEnumerator && behaviour && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.StartCoroutine((IEnumerator)result);
            }
        }

        // Awake (once), then OnEnable if enabled, while the object is active in the hierarchy.
        private static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            Messages m = MessagesOf(behaviour.GetType());
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Message(behaviour, m.Awake);
            }
            if (behaviour.enabledField && !behaviour.onEnableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableCalled = true;
                Message(behaviour, m.OnEnable);
            }
        }

        private static void Sleep(MonoBehaviour behaviour)
        {
            if (behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Message(behaviour, MessagesOf(behaviour.GetType()).OnDisable);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Wake(behaviour);
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.destroyed || !behaviour.awoken)
            {
                return;
            }
            if (behaviour.enabledField)
            {
                Wake(behaviour);
            }
            else
            {
                Sleep(behaviour);
            }
        }

        private static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root, list);
            return list;
        }

        private static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                AddSubtree(child.gameObject, list);
            }
        }

        // Runs Awake/OnEnable or OnDisable (and stops coroutines) when a hierarchy changes its active state.
        internal static void ActivationChanged(GameObject root, bool wasActive)
        {
            bool now = root.activeInHierarchy;
            if (wasActive == now)
            {
                return;
            }
            foreach (GameObject go in Subtree(root))
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour behaviour = c as MonoBehaviour;
                    if (behaviour == null)
                    {
                        continue;
                    }
                    if (now)
                    {
                        Wake(behaviour);
                    }
                    else if (!go.activeInHierarchy)
                    {
                        Sleep(behaviour);
                        Coroutines.StopAll(behaviour);
                    }
                }
            }
        }

        internal static Object FindObjectOfType(Type type)
        {
            // Only components are searched, so asking for GameObject or any other type that is not
            // a component always gives null here, while Unity also finds other loaded Objects.
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour == null || behaviour.destroyed)
                {
                    continue;
                }
                MethodInfo method = FindMethod(behaviour.GetType(), methodName, hasValue);
                if (method == null)
                {
                    continue;
                }
                received = true;
                Call(behaviour, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component component = original as Component;
            if (component != null)
            {
                source = component.gameObject;
            }
            // Only a GameObject or a Component can be cloned here; any other Object, such as a
            // ScriptableObject, makes this throw an ArgumentException, while Unity's Instantiate
            // copies it.
            if (source == null)
            {
                throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentRef = parent;
                parent.children.Add(t);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null)
            {
                t.localPositionField = source.transform.position;
            }
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map);
                    if (pair.Key is Behaviour)
                    {
                        ((Behaviour)pair.Value).enabledField = ((Behaviour)pair.Key).enabledField;
                    }
                }
            }
            ActivationChanged(clone, false);
            return component != null ? (Object)map[component] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform.GetType());
            clone.activeSelfField = source.activeSelfField;
            clone.tag = source.tag;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            Transform from = source.transform;
            Transform to = clone.transform;
            map[from] = to;
            to.localPositionField = from.localPositionField;
            to.localRotationField = from.localRotationField;
            to.localScaleField = from.localScaleField;
            Serialization.CopyFields(from, to, map);
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = clone.Attach(c.GetType());
                }
            }
            foreach (Transform child in from.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentRef = to;
                to.children.Add(childClone.transform);
            }
            return clone;
        }

        // ---- Destroy ----

        private static bool RefuseTransform(Object obj)
        {
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return true;
            }
            return false;
        }

        internal static void Destroy(Object obj)
        {
            if (!obj || RefuseTransform(obj))
            {
                return;
            }
            if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj || RefuseTransform(obj))
            {
                return;
            }
            pendingDestroy.Remove(obj);
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                DestroyTree(go);
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject root)
        {
            List<GameObject> tree = Subtree(root);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        Sleep((MonoBehaviour)c);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            Transform t = root.transform;
            if (t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
                t.parentRef = null;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            MonoBehaviour behaviour = c as MonoBehaviour;
            if (behaviour != null)
            {
                Sleep(behaviour);
                if (behaviour.awoken)
                {
                    Message(behaviour, MessagesOf(behaviour.GetType()).OnDestroy);
                }
                Coroutines.StopAll(behaviour);
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static void DestroyAll(bool keepSurvivors)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.transform.parentRef != null)
                {
                    continue;
                }
                if (keepSurvivors && (go.keepOnLoad || go.isPrefab))
                {
                    continue;
                }
                DestroyNow(go);
            }
        }

        // ---- Scenes ----

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        private static void FinishSceneLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            DestroyAll(true);
            build();
        }

        // ---- Frames ----

        internal static void RunFrame(float dt)
        {
            // A frame here runs Start, Update, Invoke timers, coroutines waiting a frame,
            // end-of-frame coroutines, then deferred Destroy calls. Unity also runs physics,
            // LateUpdate and rendering. It destroys objects after the Update loop and before
            // rendering, so ahead of end-of-frame coroutines; here they come after.
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            Input.BeginFrame();
            inFrame = true;
            endOfFrame = false;
            try
            {
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour behaviour = c as MonoBehaviour;
                    if (behaviour != null && !behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        Message(behaviour, MessagesOf(behaviour.GetType()).Start);
                    }
                }
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour behaviour = c as MonoBehaviour;
                    if (behaviour != null && behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        Message(behaviour, MessagesOf(behaviour.GetType()).Update);
                    }
                }
                Coroutines.StepInvokes();
                Coroutines.StepFrame();
                endOfFrame = true;
                Coroutines.StepEndOfFrame();
                while (pendingDestroy.Count > 0)
                {
                    DestroyNow(pendingDestroy[0]);
                }
                // The new scene is built at the end of the frame that asked for it, after the
                // deferred destroys; in Unity a scene from SceneManager.LoadScene loads during the
                // next frame.
                if (pendingScene != null)
                {
                    FinishSceneLoad();
                }
            }
            finally
            {
                inFrame = false;
                endOfFrame = false;
                Input.EndFrame();
            }
        }

        internal static void SendApplicationFocus(bool focus)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour != null && behaviour.awoken && behaviour.isActiveAndEnabled)
                {
                    MethodInfo method = MessagesOf(behaviour.GetType()).OnApplicationFocus;
                    if (method != null)
                    {
                        Call(behaviour, method, new object[] { focus });
                    }
                }
            }
        }

        internal static void Reset()
        {
            DestroyAll(false);
            pendingDestroy.Clear();
            pendingScene = null;
            Coroutines.Clear();
            frameCount = 0;
            time = 0;
            unscaledTime = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1f;
            Input.Clear();
        }
    }
}
