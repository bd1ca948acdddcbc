// Stand-in for UnityEngine (engine core): Host-only (not Unity API): the entry points a host program uses to play the Unity player's part.
using System;

namespace UnityEngine
{
    // Host-only (not Unity API): runs frames, registers scenes and resources, feeds input, resets for tests.
    public static class Host
    {
        private static string playerPrefsPath;
        private static volatile bool quitRequested;

        // Host-only (not Unity API): one frame — time, Start, Update, invokes and coroutines, end-of-frame yields, Destroys, scene load.
        public static void RunFrame(float dt = 1f / 30)
        {
            Runtime.RunFrame(dt);
        }

        // Host-only (not Unity API): frames of dt until the given (unscaled) seconds have passed.
        public static void RunFor(float seconds, float dt = 1f / 30)
        {
            double end = Runtime.unscaledTime + seconds - 1e-6;
            do
            {
                RunFrame(dt);
            }
            while (Runtime.unscaledTime < end);
        }

        // Host-only (not Unity API): the builder SceneManager.LoadScene(name) runs after destroying the old scene.
        public static void RegisterScene(string name, Action build)
        {
            Runtime.scenes[name] = build;
        }

        // Host-only (not Unity API): Resources.Load(path) returns this object (a GameObject also answers for its components).
        public static void RegisterResource(string path, Object obj)
        {
            Resources.Register(path, obj);
        }

        // Host-only (not Unity API): a mouse-down at this screen point (= world point) for the next frame.
        public static void SetPointer(Vector3 screenPoint)
        {
            Input.Press(screenPoint);
        }

        // Host-only (not Unity API): a key press (e.g. KeyCode.Escape, the Android back key) for the next frame.
        public static void SetKeyDown(KeyCode key)
        {
            Input.PressKey(key);
        }

        // Host-only (not Unity API): OnApplicationFocus(focus) to every active, enabled behaviour.
        public static void SendApplicationFocus(bool focus)
        {
            Runtime.SendApplicationFocus(focus);
        }

        // Host-only (not Unity API): marks a GameObject (with its children) as a prefab: never awake, updated or found; its clones are live.
        // Mark it before adding components.
        public static GameObject MakePrefab(GameObject gameObject)
        {
            bool was = gameObject.activeInHierarchy;
            gameObject.isPrefab = true;
            Runtime.ActivationChanged(gameObject, was);
            return gameObject;
        }

        // Host-only (not Unity API): a click on a button; only an enabled, interactable button on an active object reacts.
        public static bool Click(UnityEngine.UI.Button button)
        {
            if (!button || !button.isActiveAndEnabled || !button.interactable)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        // Host-only (not Unity API): a listener as a scene or prefab holds it: the target's method by name, with an
        // optional int or object argument. Instantiate keeps it, aimed at the clone when the target is inside the copy.
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, Object target, string methodName, object argument = null)
        {
            UnityEngine.Events.PersistentCall call = new UnityEngine.Events.PersistentCall();
            call.target = target;
            call.methodName = methodName;
            call.hasArgument = argument != null;
            call.intArgument = argument is int ? (int)argument : 0;
            call.objectArgument = argument as Object;
            unityEvent.persistentCalls.Add(call);
        }

        // Host-only (not Unity API): the editor saving an asset after an inspector command, through Unity's
        // serialization rules: no data-class, list or array field stays null.
        public static void SaveAsset(ScriptableObject asset)
        {
            Serialization.FillNulls(asset);
        }

        // Host-only (not Unity API): a blank placeholder asset (Sprite, Texture2D or AudioClip) with this name.
        public static T Placeholder<T>(string name) where T : Object
        {
            return (T)Resources.Placeholder(typeof(T), name);
        }

        // Host-only (not Unity API): destroys everything, clears resources, time, input, splash and quit state;
        // PlayerPrefs and the download cache are read again from their files.
        public static void Reset()
        {
            Runtime.Reset();
            Resources.Clear();
            PlayerPrefs.Unload();
            Caching.Unload();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            quitRequested = false;
        }

        // Host-only (not Unity API): PlayerPrefs file (else env RALMENEX_PREFS, else PlayerPrefs.json in the working directory).
        public static string PlayerPrefsPath
        {
            get { return playerPrefsPath; }
            set
            {
                playerPrefsPath = value;
                PlayerPrefs.Unload();
                Caching.Unload();
            }
        }

        // Host-only (not Unity API): Resources folder (else env RALMENEX_RESOURCES, else <app dir>/Resources).
        public static string ResourcesPath { get; set; }

        // Host-only (not Unity API): set by Application.Quit.
        public static bool QuitRequested
        {
            get { return quitRequested; }
            set { quitRequested = value; }
        }
    }
}
