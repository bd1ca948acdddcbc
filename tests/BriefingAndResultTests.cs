using System;
using System.Globalization;
using System.IO;
using System.Linq;
using RalmeNex.RealDateTime;
using UnityEngine;
using Xunit;

/// <summary>
/// The level briefing (boosters, lives, Play), the shots screen, lives refills by real time, and the
/// result screen after a level played on the game screen.
/// </summary>
public class BriefingAndResultTests : GameTest
{
    [Fact]
    public void Briefing_ShowsTheLevel_PlaySpendsALifeAndStartsItAfterTheBlades()
    {
        // Drives the game through the test host, checking the current screen and the player's
        // saved state after each step. OpenBriefing reaches a level's briefing from the main
        // menu's level table. Time passes only through Host.RunFor, Host.RunFrame and RunUntil, so
        // each wait has to cover a screen's animation. Restart followed by Start brings the game
        // up again from what it saved, which the real-time lives test and the culture test rely
        // on.
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");

        Assert.Equal("First selfie", briefing.titleText.text);
        Assert.Same(briefing.levelRatingSprites[0], briefing.ratingImage.sprite);
        Assert.Same(briefing.targetRatingSprites[1], briefing.targetRatingImage.sprite);
        Assert.Equal("200", briefing.targetScoreText.text);
        Assert.Equal("Get 200 likes in 12 taps", briefing.taskDescriptionText.text);
        // The shots count is the lives count: a fresh start has 10, and Play takes one, hence 9
        // below.
        Assert.Equal("10", briefing.shotsCountText.text);

        briefing.OnPlayBtn();
        Host.RunFor(0.1f);
        Assert.Equal(9, User.Player.Inventory.Lives.AvailableLivesCount);
        Assert.True(briefing.spendShotEffect.activeSelf);
        // Back is off while the blades run: the life is already spent.
        Back();
        Host.RunFor(1.6f);
        Assert.Same(briefing, Current);
        Assert.Equal("9", briefing.shotsCountText.text);

        // The game screen comes between 1.7 and 2.0 seconds after Play; the other tests wait 2.2
        // seconds to be past it.
        Host.RunFor(0.3f);
        Assert.IsType<GameViewController>(Current);
        Assert.Equal("Level_1_1", UnityEngine.Object.FindObjectOfType<Game>().currentLevel.ID);
    }

    [Fact]
    public void Boosters_OwnedOneTogglesOnATap_SelectedOneIsSpentIntoTheCup()
    {
        StartToMainMenu();
        Call("CompleteAllLevels", "CompleteLastEpisodeLevel");
        User.Player.Inventory.GetConsumableItem("Bomb").Add(3);
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_2");
        BoosterItemView bomb = GameObject.Find("Booster_Bomb").GetComponent<BoosterItemView>();
        Assert.Equal("3", bomb.countText.text);
        Assert.False(bomb.selectedView.activeSelf);

        Assert.True(TapButton("Booster_Bomb"));
        Assert.True(bomb.selectedView.activeSelf);
        Assert.True(TapButton("Booster_Bomb"));
        Assert.False(bomb.selectedView.activeSelf);
        // Three taps go on, off, on, so the bomb is selected when Play is tapped.
        Assert.True(TapButton("Booster_Bomb"));

        Assert.True(TapButton("playBtn"));
        Host.RunFor(2.2f);
        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        // Exactly one bomb ball goes into the cup, and one of the three owned is spent, leaving 2.
        Assert.Single(game.cupController.balls, b => b.ballType == BallType.Bomb);
        Assert.Equal(2, User.Player.Inventory.GetConsumableItem("Bomb").Count);
    }

    [Fact]
    public void NoLives_PlayOpensTheShotsScreen_AShotsPackRefillsThemAndClosesIt()
    {
        Start();
        User.Player.Wallet.Deposit(new Money(70, MoneyType.Coins));
        Lives lives = User.Player.Inventory.Lives;
        // With all 10 lives spent, Play on the briefing opens the shots screen instead of the
        // level.
        for (int i = 0; i < 10; i++)
            lives.SpendLife();
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");
        Assert.Equal("0", briefing.shotsCountText.text);

        briefing.OnPlayBtn();
        Host.RunFor(0.1f);
        ShotsViewController shots = Assert.IsType<ShotsViewController>(Current);
        // The shots screen opens over the briefing, which stays visible beneath it.
        Assert.True(briefing.IsVisible);
        // The next life is due 20 minutes after the last one was spent a moment ago, so the timer
        // reads 19:59 or a few seconds less.
        Assert.StartsWith("19:5", shots.timeToNextShotText.text);

        Assert.True(TapButton("Shots_Pack/buyButton"));
        Host.RunFor(1f);
        Assert.Equal(10, lives.AvailableLivesCount);
        Assert.Equal(60f, User.Player.Wallet.Get(MoneyType.Coins).amount);
        // Buying refills all 10 lives, closes the shots screen and updates the briefing's count.
        Assert.Same(briefing, Current);
        Assert.Equal("10", briefing.shotsCountText.text);
    }

    [Fact]
    public void NoLives_FreeShotVideoGivesOneLife_NotAgainDuringItsCooldown()
    {
        Start();
        Lives lives = User.Player.Inventory.Lives;
        for (int i = 0; i < 10; i++)
            lives.SpendLife();
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");
        Assert.True(TapButton("playBtn"));
        Assert.IsType<ShotsViewController>(Current);

        Assert.True(TapButton("Free_Shot/buyButton"));
        Host.RunFor(0.5f);
        Assert.Equal(1, lives.AvailableLivesCount);
        Assert.Same(briefing, Current);

        lives.SpendLife();
        Assert.True(TapButton("playBtn"));
        Assert.IsType<ShotsViewController>(Current);
        // Within the cooldown the free shot button can't be tapped, so TapButton gives false and
        // no life comes.
        Assert.False(TapButton("Free_Shot/buyButton"));
        Host.RunFor(0.5f);
        Assert.Equal(0, lives.AvailableLivesCount);
    }

    [Fact]
    public void Lives_RefillByRealTime_OneEvery20MinutesAfterThePreviousRefill()
    {
        Start();
        for (int i = 0; i < 10; i++)
            User.Player.Inventory.Lives.SpendLife();

        // 21 minutes of uptime later: the saved real-time reference lies 21 minutes back.
        const string key = "RalmeNex.RealDateTime.Data";
        // The saved state is JSON in PlayerPrefs; only the uptime ticks move back, and
        // LastDateTime is kept.
        DateTimeData data = JsonUtility.FromJson<DateTimeData>(PlayerPrefs.GetString(key));
        PlayerPrefs.SetString(key, JsonUtility.ToJson(new DateTimeData(data.lastSystemUptimeTicks - TimeSpan.FromMinutes(21).Ticks, data.LastDateTime)));
        PlayerPrefs.Save();
        Restart();
        Start();

        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");
        // 21 minutes after the last life was spent, one life has come at the 20-minute mark; the
        // next is 19 minutes away, read as 18:5x once a second has passed.
        Assert.Equal("1", briefing.shotsCountText.text);
        // The second life comes 20 minutes after the first, at 40 minutes.
        Assert.StartsWith("18:5", User.Player.Inventory.Lives.TimeToNextLifeString);
    }

    [Fact]
    public void Win_ResultCountsTheScoreUp_ShowsRatingAndFollowers_ContinueShowsTheNewCounts()
    {
        // Fixes Unity's random sequence, so this play comes out the same on each run.
        UnityEngine.Random.InitState(1);
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");
        briefing.OnPlayBtn();
        Host.RunFor(2.2f);
        Level level = PlayOut(UnityEngine.Object.FindObjectOfType<Game>());
        LevelResultViewController result = Assert.IsType<LevelResultViewController>(Current);
        int score = level.Data.Highscores;
        int rating = level.Data.Rating;
        Assert.True(rating > 0);
        Assert.Equal("First selfie", result.titleText.text);

        Host.RunFor(4f);
        int shown = int.Parse(result.scoreText.text);
        // 4 seconds in, the score is still counting up: it shows more than 0 and less than the
        // final score.
        Assert.InRange(shown, 1, score - 1);
        // Back and Continue stay off until the sequence ends.
        Back();
        Assert.Same(result, Current);

        Host.RunFor(6f);
        Assert.Equal(score.ToString(), result.scoreText.text);
        // Star i is on when i < rating; with rating 2, stars 0 and 1 are on and star 2 is off.
        for (int i = 0; i < 3; i++)
            Assert.Same(i < rating ? result.ratingProgressView.starOnSprite : result.ratingProgressView.starOffSprite, result.ratingProgressView.starImages[i].sprite);
        int followers = User.Player.Inventory.Followers.Count;
        Assert.Equal(level.Config.GetGameConfig(false).levelLikes.GetFollowersAward(rating), followers);
        // The singular is used for 1 follower and the plural from 2 on.
        Assert.Equal("You got " + followers + " new follower" + (followers > 1 ? "s" : ""), result.newFollowersText.text);
        Assert.True(result.followersPanel.activeSelf);
        Assert.True(result.continueBtn.gameObject.activeSelf);

        result.OnContinueBtn();
        Host.RunFor(0.1f);
        MainMenuViewController menu = ToMainMenu();
        Assert.Equal("1", menu.postsCountText.text);
        Assert.Equal(followers.ToString(), menu.followersCountText.text);
        // The played level's label adds its rating out of 3; the next level shows its title alone.
        Assert.Equal("First selfie " + rating + "/3", Label("Level_Level_1_1"));
        Assert.Equal("Morning coffee", Label("Level_Level_1_2"));
    }

    [Fact]
    public void MissingTerms_ShopBriefingGameAndResult_KeepTheirEnglishTexts()
    {
        // A language without these terms: the game's data as shipped, less their lines in the term file.
        string[] missing = { "TapsLeft", "SecondsLeft", "LevelTargetLikes", "YouGotFollower", "YouGotFollowers", "UnlimitedShots_Label" };
        // Each shipped resource file is copied under this test's folder, leaving out every line
        // that holds one of the terms in quotes, for example a line containing "TapsLeft".
        string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
        Host.ResourcesPath = Path.Combine(dir, "Resources");
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(Host.ResourcesPath, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.WriteAllLines(copy, File.ReadAllLines(file).Where(line => !missing.Any(term => line.Contains("\"" + term + "\""))));
        }

        MainMenuViewController menu = StartToMainMenu();
        Call("walletController", "OnShopBtn");
        // Without UnlimitedShots_Label, the special offer's label falls back to its English text.
        Assert.Equal("Unlimited shots 2h.", ((ComboShopItemController)Screen<ShopViewController>().specialOfferController).unlimitedLivesView.labelText.text);
        Back();

        Assert.Equal("Get 200 likes in 12 taps", OpenBriefing("Level_1_1").taskDescriptionText.text);
        LevelResultViewController result = PlayToResult(menu, "Level_1_1", 600);
        Assert.Equal("Taps: 0", Screen<GameViewController>().stepText.text);
        RunUntil(() => result.continueBtn.gameObject.activeSelf, 20000);
        // The plural English text still appears with both follower terms gone.
        Assert.Equal("You got " + User.Player.Inventory.Followers.Count + " new followers", result.newFollowersText.text);

        // A level that counts seconds shows them as mm:ss.
        result.OnContinueBtn();
        Host.RunFor(0.1f);
        Level seconds = User.Player.GameScenario.GetLevelById("Level_1_3");
        seconds.Unlock();
        PlayLevel(ToMainMenu().levelDescriptionController, seconds);
        Assert.Matches("^[0-9]{2}:[0-9]{2}$", Screen<GameViewController>().stepText.text);
    }

    [Fact]
    public void SavedTimes_LoadAfterTheDeviceLanguageChanges()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Saved under en-US and read back under ru-RU, whose date and number formats differ,
            // so loading must not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Start();
            Lives lives = User.Player.Inventory.Lives;
            lives.SpendLife();
            lives.MakeUnlimited(1);
            System.DateTime episode = User.Player.GameScenario.TimeEpisode.UpdatedTime;

            Restart();
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            Start();
            lives = User.Player.Inventory.Lives;
            Assert.Equal(9, lives.AvailableLivesCount);
            Assert.True(lives.IsUnlimited);
            Assert.Equal(episode.ToString("s"), User.Player.GameScenario.TimeEpisode.UpdatedTime.ToString("s"));
        }
        finally
        {
            // Put back so that the culture change doesn't carry into other tests.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Loss_ByGivingUp_TheBriefingComesBackForTheLevel()
    {
        LevelDescriptionViewController briefing = OpenBriefing("Level_1_1");
        briefing.OnPlayBtn();
        Host.RunFor(2.2f);

        // Giving up through the game screen's back key.
        Back();
        // Back on the game screen opens the quit dialog; its Quit button gives up the level.
        Screen<QuitGameViewController>().OnQuitBtn();
        Host.RunFor(1.5f);
        Assert.IsType<GameViewController>(Current);
        Host.RunFor(0.6f);

        Assert.Same(briefing, Current);
        Assert.Equal("First selfie", briefing.titleText.text);
        Assert.False(UnityEngine.Object.FindObjectOfType<Game>() != null);
        Level level = User.Player.GameScenario.GetLevelById("Level_1_1");
        Assert.False(level.IsCompleted);
        // Exactly one attempt is recorded, and it is false; Single fails on none or several.
        Assert.False(level.Data.Attempts.Values.Single());
        Assert.Equal(9, User.Player.Inventory.Lives.AvailableLivesCount);
    }

    // The start, then the level's button in the main menu's level table.
    static LevelDescriptionViewController OpenBriefing(string levelId)
    {
        // Starts only when no screen is current, so a test that has already started keeps its
        // state, such as the bombs added before Level_1_2 is opened.
        if (Current == null)
            Start();
        ToMainMenu();
        Call("levelTableController", "OnLevelBtn", levelId);
        return Assert.IsType<LevelDescriptionViewController>(Current);
    }

    // Taps the ball that sets off the most balls until the taps run out, then waits for the next screen.
    static Level PlayOut(Game game)
    {
        Level level = game.currentLevel;
        while (game.Progress.Steps > 0)
            Tap(Pick(game, true), 1.5f);
        // Runs up to 30 × 30 = 900 frames, stopping as soon as another screen, such as the result,
        // is current.
        for (int i = 0; i < 30 * 30 && Current is GameViewController; i++)
            Host.RunFrame();
        return level;
    }
}
