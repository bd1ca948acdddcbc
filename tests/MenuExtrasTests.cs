using System;
using System.IO;
using Firebase.Analytics;
using RalmeNex.VKontakte;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The in-game tutorial, the settings screen's links and VK community, leaderboards and achievements.
public class MenuExtrasTests : GameTest
{
    /// <summary>
    /// Signed-in VK and Play Games accounts; the VK first and last names are what the settings
    /// panel is expected to show.
    /// </summary>
    const string Account = "{\"vk\":{\"id\":7,\"first_name\":\"Ann\",\"last_name\":\"Lee\"},\"playGames\":{\"id\":\"g1\"}}";

    /// <summary>
    /// Plays the first scenario level from its briefing, then 2.5 s more so the level has started
    /// before any assertion.
    /// </summary>
    static Game PlayFirstLevel()
    {
        Game game = PlayLevel(Screen<LevelDescriptionViewController>(), User.Player.GameScenario.ScenarioLevels[0]);
        Host.RunFor(2.5f);
        return game;
    }

    static bool Logged(string unity, string firebase)
    {
        return UnityAnalyticsStandIn.Events.Exists(e => e.Key == unity) && FirebaseAnalyticsStandIn.Events.Exists(e => e.Key == firebase);
    }

    [Fact]
    public void EditorCommands_ShareConfigSetLevelsThenFillVKTerms_InTheHost_ShareStillPays()
    {
        WriteAccount(Account);
        TextReader input = Console.In;
        // Program.Main reads host commands from standard input up to quit; the real input is put
        // back in the finally block even if Main throws.
        Console.SetIn(new StringReader("call ShareConfig SetLevels\ncall ShareConfig FillVKTerms\nquit\n"));
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(input);
        }
        ShareConfig config = Resources.Load<ShareConfig>("ShareConfig");
        GameScenario scenario = User.Player.GameScenario;
        // SetLevels gives one share entry per scenario level plus one per time-episode level, and
        // FillVKTerms gives each of them 20 VK message terms.
        Assert.Equal(scenario.ScenarioLevels.Count + scenario.TimeEpisode.Levels.Count, config.levels.Count);
        Assert.All(config.levels, l => Assert.Equal(20, l.vkontakte.messageLocalisationTerms.Count));

        // After the commands, a level played and won in the same engine must still pay 5 coins for
        // a VK share from its result screen.
        PlayToResult(ToMainMenu(), "Level_1_1", 600);
        int coins = Coins;
        Assert.True(TapButton("vkShareBtn/shareButton"));
        Assert.Equal(coins + 5, Coins);
    }

    [Fact]
    public void Tutorial_FirstPlayOfFirstLevel_HintUntilFirstScore_NotShownAgain()
    {
        StartToMainMenu();
        GameObject hint = Screen<GameViewController>().tutorial.hintView;
        Game game = PlayFirstLevel();
        Assert.True(hint.activeSelf);
        Assert.True(Logged("TutorialBegin", "tutorial_begin"));
        Assert.False(Logged("TutorialComplete", "tutorial_complete"));

        Tap(Pick(game, true));
        // A tap on the best chain scores, which must hide the hint and log the tutorial as
        // complete in both services.
        Assert.True(game.Progress.Score > 0);
        Assert.False(hint.activeSelf);
        Assert.True(Logged("TutorialComplete", "tutorial_complete"));

        // Given up, the level is still not completed: only the tutorial's own mark keeps it away.
        game.QuitGame();
        // Quitting leads back to the briefing with the level not completed.
        RunUntil(() => Current is LevelDescriptionViewController);
        Assert.False(game.currentLevel.IsCompleted);
        // Cleared so that any TutorialBegin found after the second play could only come from that
        // play.
        UnityAnalyticsStandIn.Events.Clear();
        PlayFirstLevel();
        Assert.False(hint.activeSelf);
        Assert.DoesNotContain(UnityAnalyticsStandIn.Events, e => e.Key == "TutorialBegin");
    }

    [Fact]
    public void Settings_LinkOpensUrl_JoiningVKCommunityOffersItsPage()
    {
        WriteAccount(Account);
        StartToMainMenu();
        Call("botomPanelController", "OnSettingsBtn");
        SettingsViewController settings = Assert.IsType<SettingsViewController>(Current);
        using (ConsoleLog log = new ConsoleLog())
        {
            Call("SettingsViewController", "OnTwitterBtn");
            Assert.Contains("OpenURL: https://twitter.com/my_selfie_story", log.Text);

            Call("SettingsViewController", "OnVkontakteBtn");
            Assert.Contains("groups.join group_id=74056115&not_sure=0", VKStandIn.Requests);
            Assert.Contains("74056115", VKStandIn.Groups);
            Assert.IsType<JoinToCommunityViewController>(Current);
            Assert.Equal("Ann Lee", settings.socialPanelsCtrls[0].userNameText.text);

            Call("JoinToCommunityViewController", "OnOpenBtn");
            Assert.Contains("OpenURL: https://vk.com/myselfiestory", log.Text);
            // Opening the community page closes the dialog back to the same settings screen.
            Assert.Same(settings, Current);
        }
    }

    [Fact]
    public void BottomPanel_LeaderboardsAndAchievements_OpenPlayGamesUI()
    {
        WriteAccount(Account);
        StartToMainMenu();
        // The Play Games section of Account must leave the game service signed in once the program
        // has started.
        Assert.True(GameService.Instance.IsAuthenticated);
        using (ConsoleLog log = new ConsoleLog())
        {
            Call("botomPanelController", "OnLeaderboardsBtn");
            Call("botomPanelController", "OnAchievementsBtn");
            Assert.Contains("Google Play Games: leaderboards UI", log.Text);
            Assert.Contains("Google Play Games: achievements UI", log.Text);
        }
    }
}
