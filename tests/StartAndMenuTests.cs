/*
 * Covers the path from start to the main menu and the menu's screens using GameTest helpers:
 * Current is the top screen, Back closes it, Screen<T> fetches a screen whether it is on top or
 * not, and Label reads a named button's text. The tests check which dialogs open on start and
 * which levels and episodes are locked. They also check how pages hide the page below while
 * dialogs keep it visible, the episode unlock by followers, saved settings with their effect on
 * sound, and help paging with wraparound.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start through Initialization and the host's scene builders, the main menu, the navigation rules,
/// episode dialogs, settings and help.
/// </summary>
public class StartAndMenuTests : GameTest
{
    [Fact]
    public void Start_ReachesMainMenu_ShowsCountsTableListsAndWallet()
    {
        // Start stops on the episode-opened dialog with the main menu visible beneath it.
        Start();

        Assert.True(UnityEngine.Object.FindObjectOfType<Initialization>() != null);
        EpisodeOpenedViewController opened = Assert.IsType<EpisodeOpenedViewController>(Current);
        Assert.Equal("Episode 1", opened.titleText.text);
        Assert.True(Screen<MainMenuViewController>().IsVisible);

        // OK unlocks the first level, whose ball types are new: the help opens on them.
        opened.OnOkBtn();
        // The help dialog appears only after time advances, so it is not on top straight after OK.
        Host.RunFor(0.1f);
        BonusDescriptionViewController help = Assert.IsType<BonusDescriptionViewController>(Current);
        Assert.Equal("Like", help.titleText.text);
        Assert.True(help.newBonusTitle.enabled);
        Back();

        MainMenuViewController menu = Assert.IsType<MainMenuViewController>(Current);
        Assert.Equal("0", menu.postsCountText.text);
        Assert.Equal("0", menu.followersCountText.text);
        // A new player starts with 30 coins and no posts or followers.
        Assert.Equal("30", menu.walletController.coinsText.text);
        Assert.Equal("First selfie", Label("Level_Level_1_1"));
        Assert.Equal("Morning coffee (locked)", Label("Level_Level_1_2"));
        Assert.Equal("Episode 2 (locked)", Label("Episode_2"));
        // Only the unlocked level has a post in the time list, which is otherwise empty, so the
        // no-pictures view shows.
        Assert.True(GameObject.Find("Post_Level_1_1") != null);
        Assert.True(GameObject.Find("Post_Level_1_2") == null);
        Assert.True(menu.timeLevelListController.noPicturesView.activeSelf);
    }

    [Fact]
    public void TimeList_UnlockedLevelWithoutPhoto_ItsButtonOpensTheBriefing()
    {
        // Saving the time-episode update as one day old, in invariant culture, gives the time list
        // an unlocked level with no photo.
        PlayerPrefs.SetString("User.Player.TimeEpisodeUpdated.Time", System.DateTime.UtcNow.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        StartToMainMenu();
        // Opening settings and going back makes the menu show again, which rebuilds its lists.
        Call("botomPanelController", "OnSettingsBtn");
        Back();
        Assert.False(Screen<MainMenuViewController>().timeLevelListController.noPicturesView.activeSelf);

        Assert.True(TapButton("Post_Time_1/noPhotoBtn"));
        LevelDescriptionViewController briefing = Assert.IsType<LevelDescriptionViewController>(Current);
        Assert.Equal(User.Player.GameScenario.TimeEpisode.Levels[0].Config.Title, briefing.titleText.text);
    }

    [Fact]
    public void Navigation_PageHidesTheOneBelow_OverlayKeepsItVisible_BackShowsItAgain()
    {
        StartToMainMenu();
        MainMenuViewController menu = Screen<MainMenuViewController>();
        SettingsViewController settings = Screen<SettingsViewController>();

        Call("botomPanelController", "OnSettingsBtn");
        Assert.Same(settings, Current);
        Assert.False(menu.IsVisible);
        // GameObject.Find skips inactive objects, so while the menu is hidden its level button
        // cannot be found.
        Assert.True(GameObject.Find("Level_Level_1_1") == null);

        // The help is a dialog: the settings page stays visible under it, the menu stays hidden.
        settings.botomPanelController.OnHelpBtn();
        Host.RunFor(0.1f);
        Assert.IsType<BonusDescriptionViewController>(Current);
        Assert.True(settings.IsVisible);
        Assert.False(menu.IsVisible);

        Back();
        Assert.Same(settings, Current);
        Back();
        Assert.Same(menu, Current);
        Assert.False(settings.IsVisible);
        Assert.Equal("First selfie", Label("Level_Level_1_1"));
    }

    [Fact]
    public void MainMenuBack_OpensQuitDialogOverTheMenu_QuitEndsTheProgram()
    {
        MainMenuViewController menu = StartToMainMenu();

        // Back on the main menu opens the quit dialog over the menu rather than closing it.
        Back();
        QuitAppDialogViewController quit = Assert.IsType<QuitAppDialogViewController>(Current);
        Assert.True(menu.IsVisible);
        Assert.Equal("First selfie", Label("Level_Level_1_1"));

        // Back on the dialog closes it without quitting, and OnQuitBtn is the only path that sets
        // QuitRequested.
        Back();
        Assert.Same(menu, Current);
        Assert.False(Host.QuitRequested);

        Back();
        quit.OnQuitBtn();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Episodes_NextOneWaitsForFollowers_ThenOpensWithItsDialogs()
    {
        StartToMainMenu();
        // The cheat command wins the first episode's levels one by one, without followers: episode 2 waits for all.
        for (int i = 0; i < 3; i++)
        {
            // Each pass completes the last open level of episode 1. After three passes all three
            // are done, but episode 2 still waits for 3 followers.
            Assert.Equal("Episode 2 (locked)", Label("Episode_2"));
            Call("CompleteAllLevels", "CompleteLastEpisodeLevel");
            ToMainMenu();
        }
        Assert.Equal("3", Screen<MainMenuViewController>().postsCountText.text);
        Assert.Equal("Episode 2: 0/3 followers", Label("Episode_2"));

        // The menu shows the waiting episode's dialog when it shows again, and on the episode's button.
        Call("botomPanelController", "OnSettingsBtn");
        Back();
        EpisodeAvailableViewController available = Assert.IsType<EpisodeAvailableViewController>(Current);
        Assert.Equal("0/3", available.followersText.text);
        Assert.Equal("3", available.followersNeededText.text);
        available.OnCloseBtn();
        Host.RunFor(0.1f);
        TapButton("Episode_2");
        // Tapping the waiting episode reopens the same dialog instance.
        Assert.Same(available, Current);
        available.OnCloseBtn();
        Host.RunFor(0.1f);

        // Followers from a share; the menu checks them when it shows again.
        User.Player.Inventory.Followers.Add("Share", 3);
        Call("botomPanelController", "OnSettingsBtn");
        Back();
        EpisodeOpenedViewController opened = Assert.IsType<EpisodeOpenedViewController>(Current);
        Assert.Equal("Episode 2", opened.titleText.text);
        // Episode 2's first level stays locked until the dialog's OK.
        Assert.Equal("Beach day (locked)", Label("Level_Level_2_1"));

        opened.OnOkBtn();
        ToMainMenu();
        Assert.Equal("Beach day", Label("Level_Level_2_1"));
        Assert.Equal("3", Screen<MainMenuViewController>().followersCountText.text);
    }

    [Fact]
    public void Settings_TogglesAreKeptAfterRestart_SoundManagerMutes()
    {
        StartToMainMenu();
        Call("botomPanelController", "OnSettingsBtn");
        SettingsViewController settings = Assert.IsType<SettingsViewController>(Current);
        Assert.False(settings.soundToggle.isOn);

        // A checked toggle means the setting is off.
        settings.soundToggle.isOn = true;
        settings.musicToggle.isOn = true;
        settings.notificationsToggle.isOn = true;
        SoundManager sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
        // A checked sound toggle sets the listener volume to 0, and a checked music toggle mutes
        // the music source.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(sound.musicSource.mute);

        // Restart without a path reloads the saved prefs, and the toggles come back checked.
        Restart();
        Start();
        Call("botomPanelController", "OnSettingsBtn");
        settings = Assert.IsType<SettingsViewController>(Current);
        Assert.True(settings.soundToggle.isOn);
        Assert.True(settings.musicToggle.isOn);
        Assert.True(settings.notificationsToggle.isOn);
        sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(sound.musicSource.mute);

        // Leaving the app pauses sound; coming back restores the saved mute, not "focused = audible".
        Host.SendApplicationFocus(false);
        Assert.True(AudioListener.pause);
        Host.SendApplicationFocus(true);
        Assert.False(AudioListener.pause);
        Assert.True(sound.musicSource.mute);

        settings.musicToggle.isOn = false;
        // Unchecking music unmutes the source at once, with no restart needed.
        Assert.False(sound.musicSource.mute);
    }

    [Fact]
    public void Help_PagesThroughTheAvailableBallTypes_BothWaysWithWrap()
    {
        MainMenuViewController menu = StartToMainMenu();

        menu.botomPanelController.OnHelpBtn();
        Host.RunFor(0.1f);
        BonusDescriptionViewController help = Assert.IsType<BonusDescriptionViewController>(Current);
        // Opened from the menu button, the help hides the new-ball title, which the unlock at
        // start showed.
        Assert.False(help.newBonusTitle.enabled);
        Assert.True(help.nextBtn.gameObject.activeSelf);

        // Three ball types cycle in order: Like, Bomb, Bonus, then back to Like. Prev from Like
        // wraps to Bonus.
        Assert.Equal("Like", help.titleText.text);
        help.OnNextBtn();
        Assert.Equal("Bomb", help.titleText.text);
        help.OnNextBtn();
        Assert.Equal("Bonus", help.titleText.text);
        help.OnNextBtn();
        Assert.Equal("Like", help.titleText.text);
        help.OnPrevBtn();
        Assert.Equal("Bonus", help.titleText.text);
        Assert.Equal("Taps left at the end turn into bonus bombs.", help.descriptionText.text);
    }
}
