using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using RealDateTime = RalmeNex.RealDateTime;
using UnityEvents = UnityEngine.Analytics.UnityAnalyticsStandIn;
using FirebaseEvents = Firebase.Analytics.FirebaseAnalyticsStandIn;

// Remote config, analytics, real time, notifications, the rate prompt and photo bundles.
public class ServicesTests : GameTest
{
    /// <summary>
    /// Loads the small wallet asset on every access; the analytics test buys it twice and checks
    /// spending against its priceInUSD.
    /// </summary>
    static RealMoneyShopItem WalletSmall { get { return Resources.Load<RealMoneyShopItem>("Items/Wallet_Small"); } }

    /// <summary>
    /// Keeps only the event names, in the order they were logged, so asserts can compare whole
    /// sequences such as the two purchase events.
    /// </summary>
    static List<string> Events(List<KeyValuePair<string, Dictionary<string, object>>> sink)
    {
        return sink.Select(e => e.Key).ToList();
    }

    [Fact]
    public void RemoteConfig_LevelStepsAndAdLimitsChange_OnceTheMainMenuActivatesThem()
    {
        // Round-trips the default config through JSON to get a separate object, so setting
        // stepsCount to 7 does not touch the loaded level asset.
        LevelGameConfig config = JsonUtility.FromJson<LevelGameConfig>(JsonUtility.ToJson(Resources.Load<LevelConfig>("Levels/Level_1_1").defaultGameConfig));
        config.stepsCount = 7;
        string remote = Path.Combine(dir, "remote.json");
        // Stores the level config under its level id and sets zero skips from zero completed
        // levels, which is why the very first briefing already shows an interstitial.
        File.WriteAllText(remote, "{\"Level_1_1\":" + JsonUtility.ToJson(config) +
            ",\"InterstitialAdsLimits\":{\"skipInterstitialCount\":0,\"startFromCompletedLevelsCount\":0}}");
        Firebase.RemoteConfig.RemoteConfigStandIn.Path = remote;

        Scenes.Register();
        SceneManager.LoadScene("Init");
        Host.RunFrame();
        Host.RunFrame();
        Level level = User.Player.GameScenario.GetLevelById("Level_1_1");
        // After Init has run two frames, the level still reports its default 12 steps, because the
        // fetched values are not yet in use.
        Assert.Equal(12, level.Config.GetGameConfig(false).stepsCount);

        Start(true);
        MainMenuViewController menu = ToMainMenu();
        // The briefing shows an interstitial from the first level on, and the game has 7 steps.
        menu.levelDescriptionController.InitWithLevel(level);
        Assert.Single(AdMobStandIn.Shown);
        Assert.True(Host.Click(menu.levelDescriptionController.playBtn));
        RunUntil(() => Current is GameViewController);
        // The game started from that briefing runs with the remote 7 steps.
        Assert.Equal(7, UnityEngine.Object.FindObjectOfType<Game>().Progress.Steps);
    }

    [Fact]
    public void Analytics_AppOpenLevelStartAndCompleteAndPurchases_ReachEverySink()
    {
        MainMenuViewController menu = StartToMainMenu();
        // StartGame carries the game revision as its Version parameter.
        Assert.Contains(UnityEvents.Events, e => e.Key == "StartGame" && (int)e.Value["Version"] == RalmeNex.GameVersion.Revision);
        Assert.Contains("app_open", Events(FirebaseEvents.Events));
        // A single start gives exactly one Flurry session and one recorded analytics session.
        Assert.Single(FlurryStandIn.Sessions);
        Assert.Single(RalmeNex.Analytics.Analytics.Data.Sessions.Sessions);

        PlayToResult(menu, "Level_1_1", 600);
        // On the first play, Attempts is 0 at level start, and a score of 600 on Level_1_1 gives
        // rating 2 with one win.
        Assert.Contains(UnityEvents.Events, e => e.Key == "LevelStarted" && (string)e.Value["LevelId"] == "Level_1_1" && (int)e.Value["Attempts"] == 0);
        Assert.Contains(UnityEvents.Events, e => e.Key == "LevelCompleted" && (int)e.Value["Rating"] == 2 && (int)e.Value["Wins"] == 1);
        List<string> firebase = Events(FirebaseEvents.Events);
        // Firebase appends the level id to the event name, while the Unity events carry it as a
        // parameter.
        Assert.Contains("LevelStarted_Level_1_1", firebase);
        Assert.Contains("LevelCompleted_Level_1_1", firebase);
        Assert.Contains(FirebaseEvents.Events, e => e.Key == "post_score" && (long)e.Value["score"] == 600);

        // Two real purchases: the first is reported as such, both are counted.
        StoreStandIn.SetPaid(WalletSmall.product.ProductID);
        List<Receipt> receipts = new List<Receipt>();
        WalletSmall.BeginBuy(User.Player, receipts.Add);
        WalletSmall.BeginBuy(User.Player, receipts.Add);
        Assert.Equal(2, receipts.Count(r => r.Status == PurchaseStatus.OK));
        string[] purchases = { "FirstRealPurchase", "RealPurchase" };
        // EndsWith("RealPurchase") matches both names, so this checks that only the first buy was
        // logged as FirstRealPurchase.
        Assert.Equal(purchases, Events(UnityEvents.Events).Where(k => k.EndsWith("RealPurchase")));
        Assert.Equal(purchases, Events(FirebaseEvents.Events).Where(k => k.EndsWith("RealPurchase")));
        // NumberOfCompletedLevels is 1 because of the Level_1_1 win above.
        Assert.Contains(UnityEvents.Events, e => e.Key == "RealPurchase" && (int)e.Value["NumberOfCompletedLevels"] == 1);
        Assert.Equal(2, User.GameExperience.NumberOfRealPurchases);
        // MoneySpent adds priceInUSD for each purchase, so two buys give twice the price.
        Assert.Equal(2 * WalletSmall.priceInUSD, User.GameExperience.MoneySpent);
        // The export holds the dated sessions and the purchases.
        string export = RalmeNex.Analytics.Analytics.ToJSON();
        // Only the date part of the session start is compared, not the time of day.
        Assert.Contains("\"StartDate\":\"" + DateTime.UtcNow.ToString("yyyy-MM-dd"), export);
        Assert.Contains("\"PriceInUSD\":" + WalletSmall.priceInUSD, export);
    }

    [Fact]
    public void RealTime_NtpAnswerKeptAcrossRestart_LivesCountOnWhenTheServerStaysSilent()
    {
        Lives lives;
        using (NtpServer(TimeSpan.FromMinutes(50)))
        {
            lives = User.Player.Inventory.Lives;
            RunUntil(() => (RealDateTime.DateTime.UtcNow - DateTime.UtcNow).TotalMinutes > 49.9);
            Assert.True(lives.SpendLife());
            // Spending a life starts a refill timer of just under 20 minutes, measured in real
            // time.
            Assert.InRange(lives.TimeToNextLife.TotalMinutes, 19.9, 20);
        }

        // The next start: the device clock is 50 minutes behind, and the server reads the query but
        // never answers.
        Restart();
        using (NtpServer(null))
        using (ConsoleLog log = new ConsoleLog())
        {
            Stopwatch watch = Stopwatch.StartNew();
            lives = User.Player.Inventory.Lives;
            // The spent life and its timer survive the restart, and the timer still reads about 20
            // minutes although the device clock is 50 minutes behind, so the offset stored from
            // the earlier answer is in use.
            Assert.Equal(9, lives.AvailableLivesCount);
            Assert.InRange(lives.TimeToNextLife.TotalMinutes, 19.5, 20);
            RunUntil(() => log.Text.Contains("Got NTP time error"));
            // The NTP error is logged between 1.5 and 5 seconds after the start, so the unanswered
            // query ends within that window.
            Assert.InRange(watch.ElapsedMilliseconds, 1500, 5000);
        }
        // The timer is unchanged after the NTP error, so the failure does not drop the kept
        // offset.
        Assert.InRange(lives.TimeToNextLife.TotalMinutes, 19.5, 20);
    }

    /// <summary>
    /// Finds the first "Local notification at &lt;time&gt;: &lt;text&gt;" line and parses its time
    /// in the "u" format as UTC; when nothing matches, the whole log becomes the assert message.
    /// </summary>
    static DateTime NotificationTime(string log, string text)
    {
        Match m = Regex.Match(log, "Local notification at (.*): " + text);
        Assert.True(m.Success, log);
        return DateTime.ParseExact(m.Groups[1].Value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
    }

    /// <summary>
    /// Loses and regains focus with one frame each and returns everything logged meanwhile, so the
    /// scheduling done on leaving and the cancelling done on return appear in one text.
    /// </summary>
    static string Leave()
    {
        using (ConsoleLog log = new ConsoleLog())
        {
            Host.SendApplicationFocus(false);
            Host.RunFrame();
            Host.SendApplicationFocus(true);
            Host.RunFrame();
            return log.Text;
        }
    }

    [Fact]
    public void Notifications_OnLeavingTheApp_ForTheNextTimeLevelAndFewLives_UnlessSwitchedOff()
    {
        MainMenuViewController menu = StartToMainMenu();
        TimeEpisode timeEpisode = User.Player.GameScenario.TimeEpisode;
        // Winning the first time-episode level sets NextLevelUnlockTime, and the levels
        // notification must be scheduled within two seconds of that time.
        Won(timeEpisode.Levels[0], 100, 1);
        string levels = UnityEngine.Object.FindObjectOfType<LevelsNotificationsManager>().NotificationText;
        string shots = UnityEngine.Object.FindObjectOfType<ShotsNotificationsManager>().NotificationText;

        string log = Leave();
        Assert.InRange((NotificationTime(log, levels) - timeEpisode.NextLevelUnlockTime).TotalSeconds, -2, 2);
        // With no lives spent, no lives notification is scheduled.
        Assert.DoesNotContain(shots, log);
        // Returning to the app cancels the notifications, and that is the last line logged.
        Assert.EndsWith("Local notifications cancelled" + Environment.NewLine, log);

        Lives lives = User.Player.Inventory.Lives;
        // Six spent lives still schedule no lives notification; after the seventh, one is
        // scheduled at the refill time.
        for (int i = 0; i < 6; i++)
            lives.SpendLife();
        Assert.DoesNotContain(shots, Leave());
        lives.SpendLife();
        log = Leave();
        Assert.InRange((NotificationTime(log, shots) - lives.RefillTime).TotalSeconds, -2, 2);

        menu.botomPanelController.OnSettingsBtn();
        ((SettingsViewController)Current).notificationsToggle.isOn = true;
        Assert.False(User.Player.Settings.Notifications);
        Assert.DoesNotContain("Local notification at", Leave());
    }

    [Fact]
    public void RatePrompt_AfterSixCompletedLevels_ClosesAfterFeedback_NotAgainInThisRevision()
    {
        MainMenuViewController menu = StartToMainMenu();
        // These five wins plus the Level_1_1 result below make six completed levels, and that
        // result opens the rate prompt.
        foreach (string id in new string[] { "Level_1_2", "Level_1_3", "Level_2_1", "Level_2_2", "Level_2_3" })
            Won(id, 100, 1);
        LevelResultViewController result = PlayToResult(menu, "Level_1_1", 600);
        RunUntil(() => Current is RateViewController);
        RateViewController rate = (RateViewController)Current;
        // Back leaves the prompt open.
        rate.Back();
        Assert.Same(rate, Current);

        // Five stars show the positive feedback; its rate button opens the store review page for
        // the bundle identifier, returns to the result screen and records the current revision.
        rate.rateView.gameObject.SendMessage("OnStar5Btn");
        Assert.True(rate.feedbackView.positiveView.activeSelf);
        using (ConsoleLog log = new ConsoleLog())
        {
            rate.feedbackView.gameObject.SendMessage("OnRateBtn");
            Assert.Contains("Store review page: " + Application.bundleIdentifier, log.Text);
        }
        Assert.Same(result, Current);
        Assert.Equal(RalmeNex.GameVersion.Revision, User.Player.Settings.RateWasShownAtVersion);
        // Exactly these three rate events are logged, in this order.
        Assert.Equal(new string[] { "OpenRateUsScreen", "RateStars", "RateUsButtonPressed" }, Events(UnityEvents.Events).Where(k => k.Contains("Rate")));

        // The next result of this revision goes on without the prompt.
        result = PlayToResult(menu, "Level_1_1", 600);
        // Waiting for the continue button plus one more frame gives the prompt a chance to open;
        // the result screen must stay current.
        RunUntil(() => result.continueBtn.gameObject.activeSelf);
        Host.RunFrame();
        Assert.Same(result, Current);
    }

    [Fact]
    public void Bundles_PhotoDownloadedAtStart_ThenServedFromTheCachedVersion()
    {
        string remote = Path.Combine(dir, "Bundles");
        // The bundle server is a local folder reached through RALMENEX_BUNDLES as a file URL; the
        // photo bundle lives under SophiesPhotos/Large.
        string bundle = Path.Combine(remote, "SophiesPhotos", "Large", "level_2_1");
        Directory.CreateDirectory(Path.GetDirectoryName(bundle));
        File.WriteAllText(bundle, "Level_2_1\n");
        Environment.SetEnvironmentVariable("RALMENEX_BUNDLES", "file://" + remote);
        // These wins on Level_2_1, Level_2_2 and Level_1_1 set up the three photo cases below.
        Won("Level_2_1", 600, 2);
        Won("Level_2_2", 100, 1);
        Won("Level_1_1", 300, 1);

        MainMenuViewController menu = StartToMainMenu();
        // The start downloads the bundle and caches it as version 1 only; version 0 stays
        // uncached.
        RunUntil(() => Caching.IsVersionCached("file://" + bundle, 1));
        Assert.False(Caching.IsVersionCached("file://" + bundle, 0));

        // Version 0 has no local copy: the briefing gets the cached download for both requests.
        File.Delete(bundle);
        LevelDescriptionViewController briefing = menu.levelDescriptionController;
        briefing.InitWithLevel(User.Player.GameScenario.GetLevelById("Level_2_1"));
        // The loading view hides once the sprite is set, and the sprite is named after the level.
        RunUntil(() => !briefing.photoLoadingView.activeSelf);
        Assert.True(briefing.photoImage.enabled);
        Assert.Equal("Level_2_1", briefing.photoImage.sprite.name);

        // A shipped level's photo comes from the local bundle (StreamingAssets).
        briefing.Back();
        briefing.InitWithLevel(User.Player.GameScenario.GetLevelById("Level_1_1"));
        // Level_1_1 has no server file, yet its photo loads from the shipped bundle.
        RunUntil(() => briefing.photoImage.sprite != null && briefing.photoImage.sprite.name == "Level_1_1");

        // A level without a bundle shows no photo.
        briefing.Back();
        briefing.InitWithLevel(User.Player.GameScenario.GetLevelById("Level_2_2"));
        // After a second, Level_2_2 still shows the loading view and no image.
        Host.RunFor(1f);
        Assert.False(briefing.photoImage.enabled);
        Assert.True(briefing.photoLoadingView.activeSelf);
    }
}
