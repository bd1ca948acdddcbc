/*
 * Shows one friend in an invite list and tracks that invite through four views. Setup fills the
 * labels, starts the photo load and shows only the invite button. The owner subscribes to
 * onFriendInvited and then calls SetLoadingState, SetInvitedState or SetErrorState as the invite
 * goes on.
 */
using System;
using RalmeNex.Social;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A friend row of the invite list: photo, name, award and the invite button, which raises
/// onFriendInvited.
/// </summary>
public class InviteFriendView : MonoBehaviour
{
    public Text nameText;
    public RawImage photoImage;
    public Text awardText;
    public Image awardCurrencyIcon;
    public Button inviteButton;
    public GameObject loadingView;
    public GameObject invitedView;
    public GameObject errorView;

    public event Action<ISocialProfile> onFriendInvited;

    ISocialProfile profile;

    public void Setup(ISocialProfile profile, Money award)
    {
        this.profile = profile;
        // Named after the profile id, so id 42 gives "Friend_42" and rows can be told apart in the
        // hierarchy.
        name = "Friend_" + profile.Id;
        nameText.text = profile.Fullname;
        awardText.text = string.Format("+{0}", award.FullAmountText);
        Sprite icon = award.CurrencyIcon;
        awardCurrencyIcon.sprite = icon;
        // A currency with no icon hides the Image instead of showing an empty sprite.
        awardCurrencyIcon.gameObject.SetActive(icon != null);
        SetState(true, false, false, false);
        if (profile.Photo != null)
        {
            profile.Photo.Load((image) => {
                // The row may be destroyed before the photo arrives.
                if (this != null && image.IsLoaded)
                    photoImage.texture = image.Image;
            });
        }
    }

    public void OnInviteBtn()
    {
        // Sends the profile stored by Setup; nothing happens when no one has subscribed.
        if (onFriendInvited != null)
            onFriendInvited(profile);
    }

    public void SetLoadingState()
    {
        SetState(false, true, false, false);
    }

    public void SetInvitedState()
    {
        SetState(false, false, true, false);
    }

    /// <summary>
    /// The invite can be tried again.
    /// </summary>
    public void SetErrorState()
    {
        SetState(true, false, false, true);
    }

    /// <summary>
    /// Each flag shows or hides one view. In every caller at most one of loading, invited and error
    /// is on, and the button shows only in the first and error states.
    /// </summary>
    void SetState(bool invite, bool loading, bool invited, bool error)
    {
        inviteButton.gameObject.SetActive(invite);
        loadingView.SetActive(loading);
        invitedView.SetActive(invited);
        errorView.SetActive(error);
    }
}
