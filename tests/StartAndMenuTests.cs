using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
        App.Start();

        Assert.True(UnityEngine.Object.FindObjectOfType<Initialization>() != null);
        EpisodeOpenedViewController opened = Assert.IsType<EpisodeOpenedViewController>(App.Current);
        Assert.Equal("Episode 1", opened.titleText.text);
        Assert.True(App.Screen<MainMenuViewController>().IsVisible);

        // OK unlocks the first level, whose ball types are new: the help opens on them.
        opened.OnOkBtn();
        Host.RunFor(0.1f);
        BonusDescriptionViewController help = Assert.IsType<BonusDescriptionViewController>(App.Current);
        Assert.Equal("Like", help.titleText.text);
        Assert.True(help.newBonusTitle.enabled);
        App.Back();

        MainMenuViewController menu = Assert.IsType<MainMenuViewController>(App.Current);
        Assert.Equal("0", menu.postsCountText.text);
        Assert.Equal("0", menu.followersCountText.text);
        Assert.Equal("30", menu.walletController.coinsText.text);
        Assert.Equal("First selfie", App.Label("Level_Level_1_1"));
        Assert.Equal("Morning coffee (locked)", App.Label("Level_Level_1_2"));
        Assert.Equal("Episode 2 (locked)", App.Label("Episode_2"));
        Assert.True(GameObject.Find("Post_Level_1_1") != null);
        Assert.True(GameObject.Find("Post_Level_1_2") == null);
        Assert.True(menu.timeLevelListController.noPicturesView.activeSelf);
    }

    [Fact]
    public void Navigation_PageHidesTheOneBelow_OverlayKeepsItVisible_BackShowsItAgain()
    {
        App.Start();
        App.ToMainMenu();
        MainMenuViewController menu = App.Screen<MainMenuViewController>();
        SettingsViewController settings = App.Screen<SettingsViewController>();

        App.Call("botomPanelController", "OnSettingsBtn");
        Assert.Same(settings, App.Current);
        Assert.False(menu.IsVisible);
        Assert.True(GameObject.Find("Level_Level_1_1") == null);

        // The help is a dialog: the settings page stays visible under it, the menu stays hidden.
        settings.botomPanelController.OnHelpBtn();
        Host.RunFor(0.1f);
        Assert.IsType<BonusDescriptionViewController>(App.Current);
        Assert.True(settings.IsVisible);
        Assert.False(menu.IsVisible);

        App.Back();
        Assert.Same(settings, App.Current);
        App.Back();
        Assert.Same(menu, App.Current);
        Assert.False(settings.IsVisible);
        Assert.Equal("First selfie", App.Label("Level_Level_1_1"));
    }

    [Fact]
    public void MainMenuBack_OpensQuitDialogOverTheMenu_QuitEndsTheProgram()
    {
        App.Start();
        MainMenuViewController menu = App.ToMainMenu();

        App.Back();
        QuitAppDialogViewController quit = Assert.IsType<QuitAppDialogViewController>(App.Current);
        Assert.True(menu.IsVisible);
        Assert.Equal("First selfie", App.Label("Level_Level_1_1"));

        App.Back();
        Assert.Same(menu, App.Current);
        Assert.False(Host.QuitRequested);

        App.Back();
        quit.OnQuitBtn();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Episodes_NextOneWaitsForFollowers_ThenOpensWithItsDialogs()
    {
        App.Start();
        App.ToMainMenu();
        // The cheat command wins the first episode's levels one by one, without followers.
        for (int i = 0; i < 3; i++)
        {
            App.Call("CompleteAllLevels", "CompleteLastEpisodeLevel");
            App.ToMainMenu();
        }
        Assert.Equal("3", App.Screen<MainMenuViewController>().postsCountText.text);
        Assert.Equal("Episode 2: 0/3 followers", App.Label("Episode_2"));

        // The menu shows the waiting episode's dialog when it shows again, and on the episode's button.
        App.Call("botomPanelController", "OnSettingsBtn");
        App.Back();
        EpisodeAvailableViewController available = Assert.IsType<EpisodeAvailableViewController>(App.Current);
        Assert.Equal("0/3", available.followersText.text);
        Assert.Equal("3", available.followersNeededText.text);
        available.OnCloseBtn();
        Host.RunFor(0.1f);
        Host.Click(GameObject.Find("Episode_2").GetComponent<Button>());
        Host.RunFor(0.1f);
        Assert.Same(available, App.Current);
        available.OnCloseBtn();
        Host.RunFor(0.1f);

        // Followers from a share; the menu checks them when it shows again.
        User.Player.Inventory.Followers.Add("Share", 3);
        App.Call("botomPanelController", "OnSettingsBtn");
        App.Back();
        EpisodeOpenedViewController opened = Assert.IsType<EpisodeOpenedViewController>(App.Current);
        Assert.Equal("Episode 2", opened.titleText.text);
        Assert.Equal("Beach day (locked)", App.Label("Level_Level_2_1"));

        opened.OnOkBtn();
        App.ToMainMenu();
        Assert.Equal("Beach day", App.Label("Level_Level_2_1"));
        Assert.Equal("3", App.Screen<MainMenuViewController>().followersCountText.text);
    }

    [Fact]
    public void Settings_TogglesAreKeptAfterRestart_SoundManagerMutes()
    {
        App.Start();
        App.ToMainMenu();
        App.Call("botomPanelController", "OnSettingsBtn");
        SettingsViewController settings = Assert.IsType<SettingsViewController>(App.Current);
        Assert.False(settings.soundToggle.isOn);

        // A checked toggle means the setting is off.
        settings.soundToggle.isOn = true;
        settings.musicToggle.isOn = true;
        settings.notificationsToggle.isOn = true;
        SoundManager sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(sound.musicSource.mute);

        App.Restart();
        App.Call("botomPanelController", "OnSettingsBtn");
        settings = Assert.IsType<SettingsViewController>(App.Current);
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
        Assert.False(sound.musicSource.mute);
    }

    [Fact]
    public void Help_PagesThroughTheAvailableBallTypes_BothWaysWithWrap()
    {
        App.Start();
        MainMenuViewController menu = App.ToMainMenu();

        menu.botomPanelController.OnHelpBtn();
        Host.RunFor(0.1f);
        BonusDescriptionViewController help = Assert.IsType<BonusDescriptionViewController>(App.Current);
        Assert.False(help.newBonusTitle.enabled);
        Assert.True(help.nextBtn.gameObject.activeSelf);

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

/// <summary>
/// The program's start as example/Program.cs runs it, and the host's ways of pressing buttons.
/// </summary>
public static class App
{
    public static UIViewController Current
    {
        get
        {
            UINavigationController nav = UnityEngine.Object.FindObjectOfType<UINavigationController>();
            return nav != null ? nav.current : null;
        }
    }

    public static T Screen<T>() where T : UIViewController
    {
        return UnityEngine.Object.FindObjectOfType<UINavigationController>().gameObject.GetComponentInChildren<T>(true);
    }

    // Scene "Init" as Program.Main loads it, then frames until a screen is up (the splash, then 1 s).
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Init");
        for (int i = 0; i < 30 * 30 && Current == null; i++)
            Host.RunFrame();
        Host.RunFor(0.1f);
        Assert.NotNull(Current);
    }

    // A new launch on the same PlayerPrefs file: a fresh engine and no game singletons, as in GameTest.
    public static void Restart()
    {
        Host.Reset();
        GameTest.ClearGameSingletons();
        Start();
    }

    // Dismisses the dialogs over the main menu with the back key.
    public static MainMenuViewController ToMainMenu()
    {
        for (int i = 0; i < 10 && !(Current is MainMenuViewController); i++)
            Back();
        return Assert.IsType<MainMenuViewController>(Current);
    }

    // The host's `call <object> <method> [arg]`.
    public static void Call(string name, string method, object arg = null)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        if (arg == null)
            go.SendMessage(method);
        else
            go.SendMessage(method, arg);
        Host.RunFor(0.1f);
    }

    // The host's `back` (the Android back key).
    public static void Back()
    {
        Host.SetKeyDown(KeyCode.Escape);
        Host.RunFor(0.1f);
    }

    // The label of a level table button.
    public static string Label(string button)
    {
        return GameObject.Find(button).GetComponentInChildren<Text>().text;
    }
}
