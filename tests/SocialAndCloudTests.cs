using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using Firebase.RemoteConfig;
using GooglePlayGames;
using RalmeNex.Social;
using RalmeNex.VKontakte;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Tests that start the game as the host does. The sign-in stand-ins, remote values and the social network cache
// are process-wide, so each test (and each simulated restart) begins signed out.
public abstract class HostedGameTest : GameTest
{
    protected HostedGameTest()
    {
        Settle();
    }

    public override void Dispose()
    {
        Settle();
        base.Dispose();
    }

    // No accounts, no remote values, no scores.
    void Settle()
    {
        FacebookStandIn.AccountPath = VKStandIn.AccountPath = PlayGamesStandIn.AccountPath = null;
        PlayGamesPlatform.Instance.localUser.Authenticate(null);
        PlayGamesStandIn.Scores.Clear();
        RemoteConfigStandIn.Path = Path.Combine(dir, "none.json");
        File.WriteAllText(RemoteConfigStandIn.Path, "{}");
        FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        FirebaseRemoteConfig.ActivateFetched();
        RemoteConfigStandIn.Path = null;
        NewProcess();
    }

    // What a new process starts with: signed out, nothing recorded, no social network objects, a
    // fresh analytics record set (GameTest nulls the one the class creates) and no session.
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
        BindingFlags hidden = BindingFlags.Static | BindingFlags.NonPublic;
        ((Dictionary<SocialNetworkType, ISocialNetwork>)typeof(SocialNetworks).GetField("socialNetworks", hidden).GetValue(null)).Clear();
        typeof(RalmeNex.Analytics.Analytics).GetField("data", hidden).SetValue(null, new RalmeNex.Analytics.Data.AnalyticsData());
        typeof(User.GameExperience).GetField("sessionIsRunning", hidden).SetValue(null, false);
    }

    protected string WriteAccount(string json)
    {
        string path = Path.Combine(dir, "account.json");
        File.WriteAllText(path, json);
        FacebookStandIn.AccountPath = VKStandIn.AccountPath = PlayGamesStandIn.AccountPath = path;
        return path;
    }

    // The app is killed and started again with this PlayerPrefs file.
    protected void Restart(string prefs)
    {
        Host.Reset();
        Host.PlayerPrefsPath = prefs;
        Assembly game = typeof(Player).Assembly;
        foreach (Type type in game.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly && !field.IsLiteral && !field.FieldType.IsValueType && field.FieldType.Assembly == game)
                    field.SetValue(null, null);
            }
        }
        NewProcess();
    }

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

    // What the game writes to the console (Debug.Log, the notification and store stand-ins) meanwhile.
    protected sealed class ConsoleLog : IDisposable
    {
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;
        public ConsoleLog() { Console.SetOut(log); }
        public string Text { get { return log.ToString(); } }
        public void Dispose() { Console.SetOut(console); }
    }

    protected static UINavigationController Nav { get { return UnityEngine.Object.FindObjectOfType<UINavigationController>(); } }

    // Scene "Init" as the player loads it, until the main menu is up.
    protected static MainMenuViewController StartGame(bool loaded = false)
    {
        if (!loaded)
        {
            Scenes.Register();
            SceneManager.LoadScene("Init");
        }
        RunUntil(() => Nav != null && Nav.rootViewController.IsVisible);
        // The episode dialogs of the first appearance are closed.
        while (Nav.current != Nav.rootViewController)
            Nav.current.Back();
        return (MainMenuViewController)Nav.current;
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

    // Briefing, Play, the game reaches the score and runs out of steps, then the result screen.
    protected static LevelResultViewController PlayToResult(MainMenuViewController menu, string levelId, int score)
    {
        LevelDescriptionViewController briefing = menu.levelDescriptionController;
        briefing.InitWithLevel(User.Player.GameScenario.GetLevelById(levelId));
        Assert.True(Host.Click(briefing.playBtn));
        RunUntil(() => Nav.current is GameViewController);
        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        game.Progress.AddScore(score);
        while (!game.Progress.IsFinished)
            game.Progress.NextStep();
        game.QuitGame();
        RunUntil(() => Nav.current is LevelResultViewController);
        return (LevelResultViewController)Nav.current;
    }
}

// Social logins, invites, shares, leaderboards and cloud progress (jobs 1, 5, 11, 12, 13).
public class SocialAndCloudTests : HostedGameTest
{
    const string Account = "{\"vk\":{\"id\":7,\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"friends\":[" +
        "{\"id\":11,\"first_name\":\"Bo\"},{\"id\":12,\"first_name\":\"Cy\"},{\"id\":13,\"first_name\":\"Di\",\"is_app_user\":1}]}," +
        "\"facebook\":{\"id\":\"42\",\"first_name\":\"Ann\",\"last_name\":\"Lee\"},\"playGames\":{\"id\":\"g1\"}}";

    static int Coins { get { return (int)User.Player.Wallet.Get(MoneyType.Coins).amount; } }

    static SocialNetworkPanelController OpenSettingsPanel(MainMenuViewController menu, SocialNetworkType network)
    {
        menu.botomPanelController.OnSettingsBtn();
        return ((SettingsViewController)Nav.current).socialPanelsCtrls.Find(p => p.socialNetworkType == network);
    }

    static InviteFriendView Friend(long id)
    {
        GameObject row = GameObject.Find("Friend_" + id);
        return row != null ? row.GetComponent<InviteFriendView>() : null;
    }

    [Fact]
    public void SilentLogin_AtStartOnlyOnceLoggedInBefore_UntilLogout()
    {
        WriteAccount(Account);
        string prefs = Host.PlayerPrefsPath;
        SocialNetworkPanelController vk = OpenSettingsPanel(StartGame(), SocialNetworkType.VKontakte);
        Assert.False(VK.IsLoggedIn);
        Assert.True(Host.Click(vk.loginBtn));
        Assert.Equal("Ann Lee", vk.userNameText.text);

        Restart(prefs);
        vk = OpenSettingsPanel(StartGame(), SocialNetworkType.VKontakte);
        Assert.True(VK.IsLoggedIn);
        Assert.False(FB.IsLoggedIn);
        Assert.Contains(UnityEngine.Analytics.UnityAnalyticsStandIn.Events, e => e.Key == "SocialLogin" && (string)e.Value["Network"] == "VK");
        Assert.Equal("Ann Lee", vk.userNameText.text);
        Assert.True(Host.Click(vk.logoutBtn));

        Restart(prefs);
        StartGame();
        Assert.False(VK.IsLoggedIn);
    }

    [Fact]
    public void InviteFriends_VK_ListsFriendsNotYetInvited_PaysPerInvite()
    {
        string account = WriteAccount(Account);
        MainMenuViewController menu = StartGame();
        menu.botomPanelController.OnInviteFriendsBtn();
        InviteFriendsViewController invite = (InviteFriendsViewController)Nav.current;
        int coins = Coins;

        invite.OnSelectVKBtn();
        Assert.Same(invite, Nav.current);
        Assert.Equal(2, invite.friendViews.Count);
        Assert.Null(Friend(13));
        Friend(11).SendMessage("OnInviteBtn");
        Assert.Equal(coins + 5, Coins);
        Assert.True(Friend(11).invitedView.activeSelf);
        Assert.Contains(VKStandIn.Requests, r => r.StartsWith("apps.sendRequest user_id=11&type=invite"));

        // The session is lost and the new login cancelled: that invite fails and pays nothing.
        File.Delete(account);
        VK.Logout();
        Friend(12).SendMessage("OnInviteBtn");
        Assert.True(Friend(12).errorView.activeSelf);
        Assert.True(Friend(12).inviteButton.gameObject.activeSelf);
        Assert.Equal(coins + 5, Coins);

        WriteAccount(Account);
        invite.Back();
        Host.RunFrame();
        menu.botomPanelController.OnInviteFriendsBtn();
        invite.OnSelectVKBtn();
        Host.RunFrame();
        Assert.Null(Friend(11));
        Assert.NotNull(Friend(12));
        Assert.Single(invite.friendViews);
    }

    [Fact]
    public void InviteFriends_Facebook_AppInviteAnswersCancelled()
    {
        WriteAccount(Account);
        StartGame().botomPanelController.OnInviteFriendsBtn();
        InviteFriendsViewController invite = (InviteFriendsViewController)Nav.current;
        int coins = Coins;

        invite.OnSelectFBBtn();

        Assert.Contains("AppInvite https://fb.me/APP_LINK_ID", FacebookStandIn.Requests);
        Assert.Same(invite, Nav.current);
        Assert.True(invite.selectSocialNetworksArea.activeSelf);
        Assert.False(invite.friendsArea.activeSelf);
        Assert.Empty(invite.friendViews);
        Assert.Equal(coins, Coins);
    }

    [Fact]
    public void ShareResult_PaysOnce_FailedShareLeavesButtonReady()
    {
        // No Facebook account: that login is cancelled.
        WriteAccount(Account.Replace("\"facebook\"", "\"none\""));
        LevelResultViewController result = PlayToResult(StartGame(), "Level_1_1", 600);
        int coins = Coins;

        result.gameObject.SendMessage("OnFBShareBtn");
        Assert.Equal(coins, Coins);
        Assert.True(result.fbShareBtn.shareButton.enabled);
        Assert.True(result.fbShareBtn.awardView.activeSelf);

        result.gameObject.SendMessage("OnVKShareBtn");
        Assert.Equal(coins + 5, Coins);
        Assert.Contains(VKStandIn.Requests, r => r.StartsWith("wall.repost object=" + result.levelsShareConfig.levels[0].vkontakte.objectId + "&"));
        Assert.False(Host.Click(result.vkShareBtn.shareButton));
        Assert.True(result.vkShareBtn.sharedView.activeSelf);
    }

    [Fact]
    public void Leaderboards_TotalAndEpisodeLikesReportedAfterResult()
    {
        WriteAccount(Account);
        MainMenuViewController menu = StartGame();
        Won("Level_1_2", 300, 1);

        PlayToResult(menu, "Level_1_1", 600);

        Dictionary<string, long> scores = PlayGamesStandIn.Scores;
        Assert.Equal(900, scores["YOUR_LEADERBOARD_TOTAL_LIKES_ID"]);
        Assert.Equal(900, scores["YOUR_LEADERBOARD_LIKES_IN_EPISODE_1_ID"]);
        Assert.Equal(0, scores["YOUR_LEADERBOARD_LIKES_IN_EPISODE_2_ID"]);
    }

    [Fact]
    public void CloudProgress_TwoDevicesOneDatabase_EndWithMergedLevelsAndFollowers()
    {
        WriteAccount(Account);
        string a = Host.PlayerPrefsPath, b = Path.Combine(dir, "B.json");

        // Device A signs in to Facebook on the settings screen; back on the main menu it syncs.
        Won("Level_1_1", 300, 1);
        Assert.True(Host.Click(OpenSettingsPanel(StartGame(), SocialNetworkType.Facebook).loginBtn));
        Nav.current.Back();
        RunUntil(() => File.ReadAllText(Path.Combine(dir, "database.json")).Contains("Level_1_1"));
        Thread.Sleep(200);

        // Device B: better Level_1_1, and Level_1_2.
        Restart(b);
        Won("Level_1_1", 500, 2);
        Won("Level_1_2", 200, 1);
        Assert.True(Host.Click(OpenSettingsPanel(StartGame(), SocialNetworkType.Facebook).loginBtn));
        Nav.current.Back();
        RunUntil(() => PlayerLevelData.LoadFromPrefs("Level_1_1").Attempts.Count == 2 && Followers.LoadFromPrefs().Count == 3);
        Thread.Sleep(200);

        // Device A again: the remembered login signs in at start.
        Restart(a);
        StartGame();
        RunUntil(() => PlayerLevelData.LoadFromPrefs("Level_1_2") != null && Followers.LoadFromPrefs().Count == 3);
        Thread.Sleep(200);

        foreach (string prefs in new string[] { a, b })
        {
            Restart(prefs);
            LevelData first = User.Player.GameScenario.GetLevelById("Level_1_1").Data;
            Assert.Equal(new int[] { 500, 2, 2 }, new int[] { first.Highscores, first.Rating, first.Attempts.Count });
            Assert.True(User.Player.GameScenario.GetLevelById("Level_1_2").IsCompleted);
            Assert.Equal(2, User.Player.Inventory.Followers.transactions.Find(t => t.sourceId == "Level_1_1").count);
            Assert.Equal(3, User.Player.Inventory.Followers.Count);
        }
    }
}
