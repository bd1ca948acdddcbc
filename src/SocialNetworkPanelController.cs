using RalmeNex.Social;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login state of one social network on the settings screen: the user's name and a login or a
/// logout button.
/// </summary>
public class SocialNetworkPanelController : MonoBehaviour, IAuthDelegate
{
    public SocialNetworkType socialNetworkType;
    public Text userNameText;
    public Button loginBtn;
    public Button logoutBtn;

    ISocialNetwork SocialNetwork
    {
        get { return SocialNetworks.GetSocialNetworkByType(socialNetworkType); }
    }

    public void Init()
    {
        SocialNetwork.RegisterAuthDelegate(this);
        UpdateState();
    }

    public void Terminate()
    {
        SocialNetwork.UnregisterAuthDelegate(this);
    }

    public void UpdateState()
    {
        ISocialProfile profile = SocialNetwork.UserProfile;
        userNameText.text = profile != null ? profile.Fullname : string.Empty;
        loginBtn.gameObject.SetActive(profile == null);
        logoutBtn.gameObject.SetActive(profile != null);
    }

    /// <summary>
    /// Loading the profile logs in first.
    /// </summary>
    public void OnLoginBtn()
    {
        loginBtn.enabled = false;
        SocialNetwork.GetUserProfile((state, profile) => {
            loginBtn.enabled = true;
            UpdateState();
        });
    }

    public void OnLogoutBtn()
    {
        SocialNetwork.Logout();
    }

    public void OnLoggedIn(ISocialNetwork network)
    {
        UpdateState();
    }

    public void OnLogout(ISocialNetwork network)
    {
        UpdateState();
    }
}
