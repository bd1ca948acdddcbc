using UnityEngine;

/// <summary>
/// Bottom bar of the main menu and settings: opens the other screens, the leaderboards and the
/// achievements.
/// </summary>
public class BottomPanelController : MonoBehaviour
{
    public SettingsViewController settingsViewController;
    public ShopViewController shopViewController;
    public InviteFriendsViewController inviteFriendsViewController;
    public BonusDescriptionViewController helpViewController;

    Player player;
    UINavigationController navigationController;

    public void Init(Player player, UINavigationController navigationController)
    {
        this.player = player;
        this.navigationController = navigationController;
    }

    public void Terminate()
    {
        player = null;
        navigationController = null;
    }

    public void OnSettingsBtn()
    {
        Open(settingsViewController);
    }

    public void OnShopBtn()
    {
        // Opened without a price to reach, so it stays until closed.
        shopViewController.Init(null, true, null);
    }

    public void OnInviteFriendsBtn()
    {
        Open(inviteFriendsViewController);
    }

    public void OnHelpBtn()
    {
        helpViewController.Init(player.GameScenario);
    }

    public void OnLeaderboardsBtn()
    {
        GameService.Instance.OpenLeaderboards();
    }

    public void OnAchievementsBtn()
    {
        GameService.Instance.OpenAchievements();
    }

    /// <summary>
    /// The screen already on top is not pushed again.
    /// </summary>
    void Open(UIViewController vc)
    {
        if (navigationController.current != vc)
            navigationController.Push(vc);
    }
}
