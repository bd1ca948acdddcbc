using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Threading.Tasks;
using ChartboostSDK;
using Facebook.Unity;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using GooglePlayGames;
using RalmeNex.VKontakte;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game's singletons are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, its own empty PlayerPrefs and database files, no game singletons
/// (static fields of the game's own types, User.Player among them) and stand-ins as a new install finds them.
/// The helpers drive the program as example/Program.cs does.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string[] settings = { "RALMENEX_NTP_HOST", "RALMENEX_NTP_PORT", "RALMENEX_BUNDLES" };
    readonly Dictionary<string, string> saved = new Dictionary<string, string>();
    protected readonly string dir;

    protected GameTest()
    {
        dir = Path.Combine(Path.GetTempPath(), "ralmenex-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Host.PlayerPrefsPath = Path.Combine(dir, "PlayerPrefs.json");
        Firebase.Database.DatabaseStandIn.Path = Path.Combine(dir, "database.json");
        Host.Reset();
        ClearGameSingletons();
        foreach (string name in settings)
            saved[name] = Environment.GetEnvironmentVariable(name);
        // NTP is not reachable: a closed port on this machine, unless a test answers itself.
        Environment.SetEnvironmentVariable("RALMENEX_NTP_HOST", "localhost");
        NtpServer(null).Dispose();
        ResetStandIns();
    }

    public virtual void Dispose()
    {
        ResetStandIns();
        foreach (string name in settings)
            Environment.SetEnvironmentVariable(name, saved[name]);
        Host.Reset();
        Host.ResourcesPath = null;
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// A new launch of the program: the game's static fields (singletons, User.Player) go back to their initial values.
    /// </summary>
    public static void ClearGameSingletons()
    {
        Assembly game = typeof(Player).Assembly;
        foreach (Type type in game.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsInitOnly || field.IsLiteral)
                    continue;
                if (field.FieldType.IsValueType)
                    field.SetValue(null, Activator.CreateInstance(field.FieldType));
                else if (field.FieldType.Assembly == game)
                    field.SetValue(null, null);
            }
            // Fields with initial values get them back (TypeInitializer.Invoke would not run it again).
            if (type.TypeInitializer != null)
            {
                DynamicMethod init = new DynamicMethod("Init", null, Type.EmptyTypes, game.ManifestModule, true);
                ILGenerator il = init.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)init.CreateDelegate(typeof(Action)))();
            }
        }
    }

    // No accounts, scores, ads shown or remote values, nothing paid, videos watched.
    void ResetStandIns()
    {
        FacebookStandIn.AccountPath = VKStandIn.AccountPath = PlayGamesStandIn.AccountPath = null;
        PlayGamesPlatform.Instance.localUser.Authenticate(null);
        PlayGamesStandIn.Scores.Clear();
        AdMobStandIn.Shown.Clear();
        ChartboostStandIn.Shown.Clear();
        UnityAdsStandIn.Shown.Clear();
        ((HashSet<string>)typeof(StoreStandIn).GetField("paid", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        StoreStandIn.CataloguePath = null;
        ChartboostStandIn.CloseRewardedEarly = UnityAdsStandIn.CloseRewardedEarly = AdMobStandIn.CloseRewardedEarly = false;
        RemoteConfigStandIn.Path = Path.Combine(dir, "none.json");
        File.WriteAllText(RemoteConfigStandIn.Path, "{}");
        FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        FirebaseRemoteConfig.ActivateFetched();
        RemoteConfigStandIn.Path = null;
        NewProcess();
    }

    // What a new process starts with: signed out, nothing recorded.
    static void NewProcess()
    {
        FB.LogOut();
        VK.Logout();
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignOut();
        FacebookStandIn.Requests.Clear();
        VKStandIn.Requests.Clear();
        UnityEngine.Analytics.UnityAnalyticsStandIn.Events.Clear();
        Firebase.Analytics.FirebaseAnalyticsStandIn.Events.Clear();
        FlurryStandIn.Sessions.Clear();
    }

    // An NTP server on loopback that answers the first query with now + offset, or with no offset reads it and
    // stays silent. A disposed one leaves a closed port.
    protected static UdpClient NtpServer(TimeSpan? offset)
    {
        UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        Environment.SetEnvironmentVariable("RALMENEX_NTP_PORT", ((IPEndPoint)server.Client.LocalEndPoint).Port.ToString());
        Task.Run(() =>
        {
            try
            {
                IPEndPoint from = null;
                server.Receive(ref from);
                if (offset == null)
                    return;
                ulong seconds = (ulong)(DateTime.UtcNow + offset.Value - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                byte[] data = new byte[48];
                for (int i = 0; i < 4; i++)
                    data[40 + i] = (byte)(seconds >> (24 - 8 * i));
                server.Send(data, data.Length, from);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        });
        return server;
    }

    // The app is killed and launched again on this PlayerPrefs file (default: the same one); it is not started.
    protected static void Restart(string prefs = null)
    {
        Host.Reset();
        if (prefs != null)
            Host.PlayerPrefsPath = prefs;
        ClearGameSingletons();
        NewProcess();
    }

    // The signed-in social accounts (Facebook, VK, Play Games sections) in a file of the test's folder.
    protected string WriteAccount(string json)
    {
        string path = Path.Combine(dir, "account.json");
        File.WriteAllText(path, json);
        FacebookStandIn.AccountPath = VKStandIn.AccountPath = PlayGamesStandIn.AccountPath = path;
        return path;
    }

    protected static UINavigationController Nav
    {
        get { return UnityEngine.Object.FindObjectOfType<UINavigationController>(); }
    }

    protected static UIViewController Current
    {
        get { return Nav != null ? Nav.current : null; }
    }

    protected static T Screen<T>() where T : UIViewController
    {
        return Nav.gameObject.GetComponentInChildren<T>(true);
    }

    protected static int Coins
    {
        get { return (int)User.Player.Wallet.Get(MoneyType.Coins).amount; }
    }

    // Scene "Init" as Program.Main loads it (unless the test did), then frames until a screen is up.
    protected static void Start(bool loaded = false)
    {
        if (!loaded)
        {
            Scenes.Register();
            SceneManager.LoadScene("Init");
        }
        for (int i = 0; i < 30 * 30 && Current == null; i++)
            Host.RunFrame();
        Host.RunFor(0.1f);
        Assert.NotNull(Current);
    }

    // Dismisses the dialogs over the main menu with the back key.
    protected static MainMenuViewController ToMainMenu()
    {
        for (int i = 0; i < 10 && !(Current is MainMenuViewController); i++)
            Back();
        return Assert.IsType<MainMenuViewController>(Current);
    }

    protected static MainMenuViewController StartToMainMenu()
    {
        Start();
        return ToMainMenu();
    }

    // The host's `call <object> <method> [arg]`.
    protected static void Call(string name, string method, object arg = null)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        if (arg == null)
            go.SendMessage(method);
        else
            go.SendMessage(method, arg);
        Host.RunFor(0.1f);
    }

    // The host's `tap <button>`: a click on the named button, then frames; false when the button is disabled.
    protected static bool TapButton(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        bool clicked = Host.Click(go.GetComponent<Button>());
        Host.RunFor(0.1f);
        return clicked;
    }

    // The host's `back` (the Android back key).
    protected static void Back()
    {
        Host.SetKeyDown(KeyCode.Escape);
        Host.RunFor(0.1f);
    }

    // The label of a level table button.
    protected static string Label(string button)
    {
        return GameObject.Find(button).GetComponentInChildren<Text>().text;
    }

    // Frames (and real time for the stand-ins' threads) until done.
    protected static void RunUntil(Func<bool> done, int ms = 5000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < ms)
        {
            Host.RunFrame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    // What the game writes to the console (Debug.Log, the stand-ins) meanwhile.
    protected sealed class ConsoleLog : IDisposable
    {
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;
        public ConsoleLog() { Console.SetOut(log); }
        public string Text { get { return log.ToString(); } }
        public void Dispose() { Console.SetOut(console); }
    }

    // A saved win, as Game.QuitGame leaves it.
    protected static void Won(string levelId, int score, int rating)
    {
        Won(User.Player.GameScenario.GetLevelById(levelId), score, rating);
    }

    protected static void Won(Level level, int score, int rating)
    {
        level.Unlock();
        level.SetResult(true, score, rating);
        User.Player.Inventory.Followers.Add(level.ID, rating);
    }

    // The level's briefing and a click on Play, then frames until the game screen is up.
    protected static Game PlayLevel(LevelDescriptionViewController briefing, Level level)
    {
        briefing.InitWithLevel(level);
        Assert.True(Host.Click(briefing.playBtn));
        RunUntil(() => Current is GameViewController);
        return UnityEngine.Object.FindObjectOfType<Game>();
    }

    // Briefing, Play, the game reaches the score and runs out of steps, then the result screen.
    protected static LevelResultViewController PlayToResult(MainMenuViewController menu, string levelId, int score)
    {
        Game game = PlayLevel(menu.levelDescriptionController, User.Player.GameScenario.GetLevelById(levelId));
        game.Progress.AddScore(score);
        while (!game.Progress.IsFinished)
            game.Progress.NextStep();
        game.QuitGame();
        RunUntil(() => Current is LevelResultViewController);
        return (LevelResultViewController)Current;
    }

    // A tap on the ball, then the frames of the pops.
    protected static void Tap(Ball ball, float seconds = 1f)
    {
        Host.SetPointer(ball.transform.position);
        Host.RunFor(seconds);
    }

    // The balls a tap on first pops: touching balls its emission rule accepts, and on from them.
    protected static List<Ball> Chain(Game game, Ball first)
    {
        List<Ball> chain = new List<Ball> { first };
        for (int i = 0; i < chain.Count; i++)
        {
            foreach (Ball b in game.cupController.balls)
            {
                if (!chain.Contains(b) && Vector3.Distance(b.transform.position, chain[i].transform.position) <= 1.45f && chain[i].CheckEmission(b))
                    chain.Add(b);
            }
        }
        return chain;
    }

    // The tappable ball with the longest chain (red counted thrice, for a red task), or the shortest.
    protected static Ball Pick(Game game, bool best)
    {
        Func<Ball, int> value = b => { List<Ball> c = Chain(game, b); return c.Count + 2 * c.Count(x => x.ballColor == BallColor.Red); };
        IEnumerable<Ball> touchable = game.cupController.balls.Where(b => b.IsTouchable);
        return best ? touchable.OrderByDescending(value).First() : touchable.OrderBy(value).First();
    }
}
