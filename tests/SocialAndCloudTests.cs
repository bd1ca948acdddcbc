/*
 * Drives social logins, friend invites, result shares, leaderboards and cloud progress through the
 * running game, using GameTest helpers. An account file written with WriteAccount decides which
 * network logins succeed, and a missing network entry makes that login cancel. Each test taps
 * buttons or calls screen handlers, then checks coins, the request logs kept by the network
 * classes and the saved prefs. Restart with a prefs path reloads the game from that file, which is
 * how a remembered login and two devices sharing one database are played out. HeldInvites wraps
 * the VK network so invite answers can arrive after the invite screen has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using GooglePlayGames;
using RalmeNex.Social;
using RalmeNex.Utils.Network;
using RalmeNex.VKontakte;
using UnityEngine;
using Xunit;

// Social logins, invites, shares, leaderboards and cloud progress.
public class SocialAndCloudTests : GameTest
{
    /// <summary>
    /// VK user 7 has friends 11, 12 and 13, and only 13 carries is_app_user, so the VK invite list
    /// shows two rows and no row for 13. The same account also has Facebook and Play Games entries,
    /// so those logins succeed too.
    /// </summary>
    const string Account = "{\"vk\":{\"id\":7,\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"friends\":[" +
        "{\"id\":11,\"first_name\":\"Bo\"},{\"id\":12,\"first_name\":\"Cy\"},{\"id\":13,\"first_name\":\"Di\",\"is_app_user\":1}]}," +
        "\"facebook\":{\"id\":\"42\",\"first_name\":\"Ann\",\"last_name\":\"Lee\"},\"playGames\":{\"id\":\"g1\"}}";

    /// <summary>
    /// Find returns null when no panel has that network type, and callers use the result directly.
    /// </summary>
    static SocialNetworkPanelController OpenSettingsPanel(MainMenuViewController menu, SocialNetworkType network)
    {
        menu.botomPanelController.OnSettingsBtn();
        return ((SettingsViewController)Current).socialPanelsCtrls.Find(p => p.socialNetworkType == network);
    }

    /// <summary>
    /// Rows are looked up by the object name "Friend_&lt;id&gt;", so null means the friend is not
    /// listed or the invite screen is closed.
    /// </summary>
    static InviteFriendView Friend(long id)
    {
        GameObject row = GameObject.Find("Friend_" + id);
        return row != null ? row.GetComponent<InviteFriendView>() : null;
    }

    [Fact]
    public void SilentLogin_AtStartOnlyOnceLoggedInBefore_UntilLogout()
    {
        WriteAccount(Account);
        // The path is read before any restart so that each Restart(prefs) reloads the prefs this
        // run saved.
        string prefs = Host.PlayerPrefsPath;
        SocialNetworkPanelController vk = OpenSettingsPanel(StartToMainMenu(), SocialNetworkType.VKontakte);
        Assert.False(VK.IsLoggedIn);
        Assert.True(Host.Click(vk.loginBtn));
        Assert.Equal("Ann Lee", vk.userNameText.text);

        // The reload keeps the prefs that recorded the VK login, so VK signs in at start with no
        // click, while Facebook, never used, stays signed out.
        Restart(prefs);
        vk = OpenSettingsPanel(StartToMainMenu(), SocialNetworkType.VKontakte);
        Assert.True(VK.IsLoggedIn);
        Assert.False(FB.IsLoggedIn);
        // The login at start still sends a SocialLogin analytics event tagged with the VK network.
        Assert.Contains(UnityEngine.Analytics.UnityAnalyticsStandIn.Events, e => e.Key == "SocialLogin" && (string)e.Value["Network"] == "VK");
        Assert.Equal("Ann Lee", vk.userNameText.text);
        Assert.True(Host.Click(vk.logoutBtn));

        // After the logout is saved, the next start leaves VK signed out.
        Restart(prefs);
        StartToMainMenu();
        Assert.False(VK.IsLoggedIn);
    }

    [Fact]
    public void InviteFriends_VK_ListsFriendsNotYetInvited_PaysPerInvite()
    {
        string account = WriteAccount(Account);
        MainMenuViewController menu = StartToMainMenu();
        menu.botomPanelController.OnInviteFriendsBtn();
        InviteFriendsViewController invite = (InviteFriendsViewController)Current;
        int coins = Coins;

        invite.OnSelectVKBtn();
        Assert.Same(invite, Current);
        Assert.Equal(2, invite.friendViews.Count);
        Assert.Null(Friend(13));
        Assert.True(TapButton("Friend_11/inviteButton"));
        // Each accepted invite pays 5 coins and shows the row's invited view.
        Assert.Equal(coins + 5, Coins);
        Assert.True(Friend(11).invitedView.activeSelf);
        Assert.Contains(VKStandIn.Requests, r => r.StartsWith("apps.sendRequest user_id=11&type=invite"));

        // The session is lost and the new login cancelled: that invite fails and pays nothing.
        File.Delete(account);
        VK.Logout();
        // SendMessage calls the row's OnInviteBtn handler directly, since the login it needs is
        // now cancelled.
        Friend(12).SendMessage("OnInviteBtn");
        Assert.True(Friend(12).errorView.activeSelf);
        Assert.True(Friend(12).inviteButton.gameObject.activeSelf);
        Assert.Equal(coins + 5, Coins);

        // With the account back, reopening the list leaves out friend 11, who is recorded as
        // invited, and keeps 12, whose invite failed, so one row remains.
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

    // A network whose invite answers wait until the test lets them through.
    public class HeldInvites : DispatchProxy
    {
        /// <summary>
        /// The real network that calls are forwarded to.
        /// </summary>
        public ISocialNetwork network;
        /// <summary>
        /// Queued InviteFriend calls, run later by the test to deliver their answers.
        /// </summary>
        public readonly List<Action> answers = new List<Action>();

        /// <summary>
        /// Every call except InviteFriend goes straight to the wrapped network. InviteFriend is
        /// stored as a closure and returns null, so the caller hears nothing until the test runs
        /// the closure.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name != "InviteFriend")
                return method.Invoke(network, args);
            answers.Add(() => method.Invoke(network, args));
            return null;
        }
    }

    [Fact]
    public void InviteFriends_AnswerAfterTheScreenClosed_PaysAndRecordsTheFriend()
    {
        WriteAccount(Account);
        MainMenuViewController menu = StartToMainMenu();
        // DispatchProxy.Create builds an ISocialNetwork whose calls all land in
        // HeldInvites.Invoke.
        ISocialNetwork proxy = DispatchProxy.Create<ISocialNetwork, HeldInvites>();
        HeldInvites held = (HeldInvites)proxy;
        held.network = SocialNetworks.GetSocialNetworkByType(SocialNetworkType.VKontakte);
        // Reflection replaces the VK entry in SocialNetworks' private static dictionary, so the
        // invite screen receives the proxy instead of the real network.
        var networks = (Dictionary<SocialNetworkType, ISocialNetwork>)typeof(SocialNetworks).GetField("socialNetworks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        networks[SocialNetworkType.VKontakte] = proxy;
        menu.botomPanelController.OnInviteFriendsBtn();
        InviteFriendsViewController invite = (InviteFriendsViewController)Current;
        invite.OnSelectVKBtn();
        int coins = Coins;

        Assert.True(TapButton("Friend_11/inviteButton"));
        invite.Back();
        Host.RunFrame();
        // The screen is closed and the row is gone before any answer arrives.
        Assert.Null(Friend(11));
        // The late answers still pay 5 coins and add friend 11 to the screen's invitedFriendsIds.
        held.answers.ForEach(answer => answer());

        Assert.Equal(coins + 5, Coins);
        Assert.Contains("11", invite.invitedFriendsIds[SocialNetworkType.VKontakte]);
    }

    [Fact]
    public void Photos_ACallbackLoadingAnotherPhoto_EachCallbackRunsOnce()
    {
        string[] urls = new string[3];
        for (int i = 0; i < urls.Length; i++)
        {
            urls[i] = Path.Combine(dir, i + ".png");
            File.WriteAllText(urls[i], "png");
            urls[i] = "file://" + urls[i];
        }
        int first = 0;
        Texture2D second = null;
        Texture2D third = null;

        using (ConsoleLog log = new ConsoleLog())
        {
            // The first callback starts a second load from inside itself, while a third load is
            // already queued. The test checks that nothing logs an exception and that the first
            // callback runs exactly once.
            TextureLoader.LoadTexture(urls[0], t => { first++; TextureLoader.LoadTexture(urls[1], photo => second = photo); });
            TextureLoader.LoadTexture(urls[2], photo => third = photo);
            RunUntil(() => second != null && third != null);
            Assert.DoesNotContain("Exception", log.Text);
        }
        Assert.Equal(1, first);
    }

    [Fact]
    public void InviteFriends_Facebook_AppInviteAnswersCancelled()
    {
        WriteAccount(Account);
        StartToMainMenu().botomPanelController.OnInviteFriendsBtn();
        InviteFriendsViewController invite = (InviteFriendsViewController)Current;
        int coins = Coins;

        // Choosing Facebook sends an AppInvite request, and the test expects that answer to come
        // back cancelled. The screen stays on network selection with no friend rows and no coins
        // paid.
        invite.OnSelectFBBtn();

        Assert.Contains("AppInvite https://fb.me/APP_LINK_ID", FacebookStandIn.Requests);
        Assert.Same(invite, Current);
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
        // Level_1_1 is played to its result screen with a score of 600.
        LevelResultViewController result = PlayToResult(StartToMainMenu(), "Level_1_1", 600);
        int coins = Coins;

        // The cancelled Facebook share pays nothing and leaves the button enabled, with its award
        // view still showing.
        Assert.True(TapButton("fbShareBtn/shareButton"));
        Assert.Equal(coins, Coins);
        Assert.True(result.fbShareBtn.shareButton.enabled);
        Assert.True(result.fbShareBtn.awardView.activeSelf);

        Assert.True(TapButton("vkShareBtn/shareButton"));
        Assert.Equal(coins + 5, Coins);
        // The repost request carries the VK objectId from the first level's share config.
        Assert.Contains(VKStandIn.Requests, r => r.StartsWith("wall.repost object=" + result.levelsShareConfig.levels[0].vkontakte.objectId + "&"));
        // A second tap on the VK button fails and pays nothing more, and the shared view stays on.
        Assert.False(TapButton("vkShareBtn/shareButton"));
        Assert.Equal(coins + 5, Coins);
        Assert.True(result.vkShareBtn.sharedView.activeSelf);
    }

    [Fact]
    public void Leaderboards_TotalAndEpisodeLikesReportedAfterResult()
    {
        WriteAccount(Account);
        MainMenuViewController menu = StartToMainMenu();
        // Worked numbers: 300 on Level_1_2 plus 600 on Level_1_1 gives 900 total likes. Both
        // levels are in episode 1, so episode 1 also reports 900 and episode 2 reports 0.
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
        Assert.True(Host.Click(OpenSettingsPanel(StartToMainMenu(), SocialNetworkType.Facebook).loginBtn));
        Current.Back();
        // Device A's progress must reach the shared database.json before device B starts.
        RunUntil(() => File.ReadAllText(Path.Combine(dir, "database.json")).Contains("Level_1_1"));
        Thread.Sleep(200);

        // Device B: better Level_1_1, and Level_1_2.
        Restart(b);
        Won("Level_1_1", 500, 2);
        Won("Level_1_2", 200, 1);
        Assert.True(Host.Click(OpenSettingsPanel(StartToMainMenu(), SocialNetworkType.Facebook).loginBtn));
        Current.Back();
        // The merge is complete once Level_1_1 holds both devices' attempts (one from each) and
        // the follower total reaches 3.
        RunUntil(() => PlayerLevelData.LoadFromPrefs("Level_1_1").Attempts.Count == 2 && Followers.LoadFromPrefs().Count == 3);
        Thread.Sleep(200);

        // Device A again: the remembered login signs in at start.
        Restart(a);
        StartToMainMenu();
        RunUntil(() => PlayerLevelData.LoadFromPrefs("Level_1_2") != null && Followers.LoadFromPrefs().Count == 3);
        Thread.Sleep(200);

        foreach (string prefs in new string[] { a, b })
        {
            Restart(prefs);
            LevelData first = User.Player.GameScenario.GetLevelById("Level_1_1").Data;
            // Merged Level_1_1 keeps the best score, 500 over 300, and rating 2 over 1, along with
            // both attempts.
            Assert.Equal(new int[] { 500, 2, 2 }, new int[] { first.Highscores, first.Rating, first.Attempts.Count });
            Assert.True(User.Player.GameScenario.GetLevelById("Level_1_2").IsCompleted);
            // Level_1_1's follower transaction holds 2, not 1 + 2, and the total of 3 includes the
            // follower from Level_1_2.
            Assert.Equal(2, User.Player.Inventory.Followers.transactions.Find(t => t.sourceId == "Level_1_1").count);
            Assert.Equal(3, User.Player.Inventory.Followers.Count);
        }
    }
}
