// The host: plays the Unity player's part. It loads scene "Init" (with argument `vk` the VK example scene),
// runs frames until the main menu is up, then reads typed commands from standard input, one a line, with
// ~0.1 s of frames after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Registers the scene builders before the first load, so LoadScene can find them. It always
    /// returns 0, even when the loop ends because input ran out.
    /// </summary>
    public static int Main(string[] options)
    {
        Scenes.Register();
        // A first argument of exactly "vk" loads the VK example scene. Any other argument, or
        // none, loads "Init".
        SceneManager.LoadScene(options.Length > 0 && options[0] == "vk" ? "VkontakteExample" : "Init");
        // The loop runs at most 30 * 30 = 900 frames and stops early once a navigation controller
        // reports a current screen. If none appears, Dump falls back to the VK example object or
        // prints "screen: none".
        for (int i = 0; i < 30 * 30 && Current() == null; i++)
            Host.RunFrame();
        Dump();

        string line;
        // The loop reads until input ends or the host asks to quit. A blank or all-space line
        // splits into zero tokens and is skipped. "quit" ends the loop without running any more
        // frames.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0)
                continue;
            if (args[0] == "quit")
                break;
            try
            {
                Run(args);
            }
            catch (Exception e)
            {
                // A failing command, such as one with a missing token, a bad number or a missing
                // object, prints one error line and the loop goes on. The inner exception is
                // preferred so that an exception thrown inside a method called by reflection shows
                // its own message rather than the wrapper's.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// State-changing commands break out of the switch and then run 0.1 s of frames so their
    /// effects settle. "wait", "screen" and unknown commands return before that.
    /// </summary>
    static void Run(string[] args)
    {
        switch (args[0])
        {
            case "tap":
                // With exactly three tokens the numbers are world coordinates, read with the
                // invariant culture so "1.5" parses on any locale. Two tokens, or four or more,
                // treat args[1] as an object name.
                if (args.Length == 3)
                    Host.SetPointer(new Vector3(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture), 0f));
                else
                    Tap(Find(args[1]));
                break;
            case "call":
                // A name with no active object is first tried as a Resources path of a data asset.
                // If no asset matches either, Find throws "no active object named ...".
                if (GameObject.Find(args[1]) == null && CallAsset(args[1], args[2]))
                    break;
                GameObject target = Find(args[1]);
                // A fourth token is converted to the receiver's parameter type. Tokens past the
                // fourth are ignored.
                if (args.Length > 3)
                    target.SendMessage(args[2], Argument(target, args[2], args[3]));
                else
                    target.SendMessage(args[2]);
                break;
            case "back":
                Host.SetKeyDown(KeyCode.Escape);
                break;
            case "wait":
                Host.RunFor(float.Parse(args[1], CultureInfo.InvariantCulture));
                return;
            case "focus":
                // Only the word "on" gives focus; any other word removes it.
                Host.SendApplicationFocus(args[1] == "on");
                break;
            case "screen":
                Dump();
                return;
            default:
                Console.WriteLine("unknown command: " + args[0] + " (tap, call, back, wait, focus, screen, quit)");
                return;
        }
        Host.RunFor(0.1f);
    }

    // A ball is tapped through the pointer; a button or toggle of the current screen is clicked, as
    // a touch does (a dialog covers the screens under it).
    static void Tap(GameObject go)
    {
        // Balls skip the screen check. Any other object must be the current screen or lie beneath
        // it, so a widget on a screen under an open dialog is refused.
        UIViewController screen = Current();
        Ball ball = go.GetComponent<Ball>();
        if (ball == null && (screen == null || !Under(go.transform, screen.transform)))
            throw new ArgumentException(go.name + " is not on the current screen");
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        // The checks run in order: ball, then button, then toggle. A toggle that is inactive or
        // not interactable falls through to the printed error, which is not thrown.
        if (ball != null)
            Host.SetPointer(go.transform.position);
        else if (button != null)
            Host.Click(button);
        else if (toggle != null && toggle.isActiveAndEnabled && toggle.interactable)
            toggle.isOn = !toggle.isOn;
        else
            Console.WriteLine("error: " + go.name + " is not a ball, button or toggle");
    }

    // An editor context-menu command on a data asset, as the inspector runs it.
    static bool CallAsset(string path, string method)
    {
        // Every type in the game assembly is tried. A type qualifies only if it is a
        // ScriptableObject, has a parameterless instance method of that name, and that method
        // carries ContextMenu. The first qualifying type with an asset at the path wins; its
        // method runs and the asset is saved.
        foreach (Type type in typeof(Game).Assembly.GetTypes())
        {
            MethodInfo m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || m == null || m.GetCustomAttribute<ContextMenu>() == null)
                continue;
            // Resources.Load returns null when nothing of this type exists at the path, so the
            // search moves on to the next type.
            UnityEngine.Object asset = Resources.Load(path, type);
            if (asset != null)
            {
                m.Invoke(asset, null);
                Host.SaveAsset((ScriptableObject)asset);
                return true;
            }
        }
        return false;
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no active object named " + name);
        return go;
    }

    // The argument as the receiving method's parameter type (a button's inspector argument).
    static object Argument(GameObject go, string method, string arg)
    {
        // The first component with a one-parameter method of that name decides the type. For
        // example, "3" becomes the int 3 for an int parameter. A string that cannot be converted
        // throws, and Main reports it. If no component matches, the raw string is sent.
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
            if (m != null)
                return Convert.ChangeType(arg, m.GetParameters()[0].ParameterType);
        }
        return arg;
    }

    static UIViewController Current()
    {
        // Returns null when no navigation controller exists yet, as happens during startup or in
        // the VK example scene.
        UINavigationController nav = UnityEngine.Object.FindObjectOfType<UINavigationController>();
        return nav != null ? nav.current : null;
    }

    // The current screen (or the VK example scene's object), its visible texts, and on the game screen the
    // balls, score and steps.
    static void Dump()
    {
        UIViewController screen = Current();
        // Without a current screen, the VK example object is used as the root instead.
        Component root = screen != null ? screen : (Component)UnityEngine.Object.FindObjectOfType<VkontakteExample>();
        if (root == null)
        {
            Console.WriteLine("screen: none");
            return;
        }
        Console.WriteLine("screen: " + root.name);
        // Only enabled, non-empty texts are listed. Toggles are listed whatever their state, as on
        // or off.
        foreach (Text text in root.GetComponentsInChildren<Text>())
        {
            if (text.enabled && text.text.Length > 0)
                Console.WriteLine("  " + PathOf(text.transform, root.transform) + ": " + text.text);
        }
        foreach (Toggle toggle in root.GetComponentsInChildren<Toggle>())
            Console.WriteLine("  " + PathOf(toggle.transform, root.transform) + ": " + (toggle.isOn ? "on" : "off"));
        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        // The score and balls are printed only while the game screen is current and the game has
        // progress data.
        if (screen is GameViewController && game != null && game.Progress != null)
        {
            Console.WriteLine("  score " + game.Progress.Score + ", steps " + game.Progress.Steps);
            foreach (Ball ball in game.cupController.balls)
            {
                Vector3 p = ball.transform.position;
                // Positions are printed with two decimals, for example "(0.50, -1.25)".
                Console.WriteLine(string.Format("  ball {0} {1} {2} ({3:0.00}, {4:0.00})", ball.name, ball.ballType, ball.ballColor, p.x, p.y));
            }
        }
    }

    static bool Under(Transform t, Transform root)
    {
        // The walk starts at t itself, so the root counts as lying under itself.
        for (; t != null; t = t.parent)
        {
            if (t == root)
                return true;
        }
        return false;
    }

    static string PathOf(Transform t, Transform root)
    {
        // The path is relative to root: a Text at root/Panel/Label gives "Panel/Label". If root is
        // not an ancestor, the path runs to the top of the hierarchy.
        string path = t.name;
        for (Transform p = t.parent; p != null && p != root; p = p.parent)
            path = p.name + "/" + path;
        return path;
    }
}
