/*
 * Drives the settings screen. On appear it sets up the bottom panel and every social panel, fills
 * the toggles from the player's settings and shows the version. On disappear it terminates those
 * same panels, so each Init is paired with a Terminate. Toggle handlers write the toggle state
 * back into the player's settings. The other buttons either open an external page or ask the
 * VKontakte network to join a community, and the join screen is set up only when that request
 * completes.
 */
using RalmeNex.Social;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Settings screen; each toggle is shown inverted, on meaning the setting is off.
/// </summary>
public class SettingsViewController : UIViewController
{
	public BottomPanelController botomPanelController;
	public Toggle soundToggle;
	public Toggle musicToggle;
	public Toggle notificationsToggle;
	public List<SocialNetworkPanelController> socialPanelsCtrls;
	public GameObject linkedAccountsSection;
	public JoinToCommunityViewController joinToCommunityCtrl;
	public Text versionText;

	public override void ViewWillAppear()
	{
		botomPanelController.Init(User.Player, navigationController);
		foreach(var ctrl in socialPanelsCtrls)
		{
			ctrl.Init();
		}
		// Runs on every appear, so settings changed elsewhere show up each time the screen
		// reopens.
		UpdateToggles();
		versionText.text = RalmeNex.GameVersion.FullText;
		base.ViewWillAppear();
	}

	public override void ViewWillDisappear()
	{
		// Releases the same panels that ViewWillAppear set up, in the same pairing.
		botomPanelController.Terminate();
		foreach(var ctrl in socialPanelsCtrls)
		{
			ctrl.Terminate();
		}
		base.ViewWillDisappear();
	}

	private void UpdateToggles()
	{
		// Inverted: a checked toggle means the setting is disabled, and the handlers below invert
		// it back.
		soundToggle.isOn = !User.Player.Settings.Sound;
		musicToggle.isOn = !User.Player.Settings.Music;
		notificationsToggle.isOn = !User.Player.Settings.Notifications;
	}

	public void OnSoundToggle()
	{
		// Example: a checked sound toggle (isOn true) stores Sound as false.
		User.Player.Settings.Sound = !soundToggle.isOn;
		audioSource.PlayOneShot(disappearSFX);
	}

	public void OnMusicToggle()
	{
		User.Player.Settings.Music = !musicToggle.isOn;
		audioSource.PlayOneShot(disappearSFX);
	}

    public void OnNotificationsToggle()
    {
        audioSource.PlayOneShot(disappearSFX);
        User.Player.Settings.Notifications = !notificationsToggle.isOn;
    }

    public void OnFacebookBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		Application.OpenURL("https://www.facebook.com/myselfiestorygame");
	}

	public void OnTwitterBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		Application.OpenURL("https://twitter.com/my_selfie_story");
	}

	public void OnInstagramBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		Application.OpenURL("http://instagram.com/myselfiestorygame/");
	}
	public void OnVkontakteBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		// After joining, the social panels refresh so their status reflects the new membership.
		RalmeNex.Social.SocialNetworks.GetSocialNetworkByType(SocialNetworkType.VKontakte).JoinCommunity("74056115", (state)=>{
			if (state.state == SocialNetworkRequestState.RequestState.Completed)
			{
				joinToCommunityCtrl.Init("https://vk.com/myselfiestory");
				foreach(var p in socialPanelsCtrls)
				{
					p.UpdateState();
				}
			}
		});
	}

	public void OnVKGamesBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		// Unlike the other join button, success here only sets up the join screen and does not
		// refresh the social panels.
		RalmeNex.Social.SocialNetworks.GetSocialNetworkByType(SocialNetworkType.VKontakte).JoinCommunity("78616012", (state) => {
			if(state.state == SocialNetworkRequestState.RequestState.Completed)
			{
				joinToCommunityCtrl.Init("https://vk.com/vkgames");
			}
		});
	}

	public void OnPrivacyBtn()
	{
		audioSource.PlayOneShot(disappearSFX);
		Application.OpenURL("http://games.example/privacy/");
	}
}
