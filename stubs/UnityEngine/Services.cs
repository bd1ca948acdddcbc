// Stand-in for UnityEngine (engine core): Time, Input, Application and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Runtime.deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return Runtime.unscaledDeltaTime; }
        }

        public static int frameCount
        {
            get { return Runtime.frameCount; }
        }

        public static float timeScale
        {
            get { return Runtime.timeScale; }
            set { Runtime.timeScale = Math.Max(0f, value); }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        private static KeyCode keyPending;
        private static KeyCode keyDown;
        private static Vector3 pointer;
        private static bool pressPending;
        private static bool down;

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        /// <summary>
        /// Only button 0 is tracked, so GetMouseButtonDown(1) or (2) is always false here, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // At most one key, the last one given to PressKey before the frame, reads as pressed
            // each frame; Unity reports every key pressed that frame.
            return key != KeyCode.None && key == keyDown;
        }

        internal static void PressKey(KeyCode key)
        {
            keyPending = key;
        }

        internal static void Press(Vector3 screenPoint)
        {
            pointer = screenPoint;
            pressPending = true;
        }

        // A press lasts one frame.
        internal static void BeginFrame()
        {
            down = pressPending;
            pressPending = false;
            keyDown = keyPending;
            keyPending = KeyCode.None;
        }

        internal static void EndFrame()
        {
            down = false;
            keyDown = KeyCode.None;
        }

        internal static void Clear()
        {
            pressPending = down = false;
            keyPending = keyDown = KeyCode.None;
            pointer = Vector3.zero;
        }
    }

    public static class Application
    {
        private static int frameRate = -1;

        public static RuntimePlatform platform
        {
            // Always Android, and isEditor always false, whatever machine runs the code.
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string bundleIdentifier
        {
            get { return "com.ralmenex.likes"; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static int targetFrameRate
        {
            get { return frameRate; }
            // The value is only stored; it does not pace frames here.
            set { frameRate = value; }
        }

        // The splash shows for the first frames after start (or Host.Reset).
        public static bool isShowingSplashScreen
        {
            get { return Runtime.frameCount < 3; }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity opens it in the system browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Error: ", exception);
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
        }
    }
}
