/*
 * Lets the player pick a social network, lists the friends who can be invited, and pays a reward
 * for each successful invite. Choosing a network replaces the picker with the friends area and
 * requests the friend list. One row is shown per friend who is not already recorded as invited on
 * that network. A row's invite event sends the request; on success the row is marked, the ID is
 * recorded and the award is deposited. When the view disappears the picker is restored, and every
 * row is unsubscribed and destroyed.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNex.Social;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsViewController : UIViewController
{
    public Money inviteAward;
    public AudioClip inviteAwardSfx;
    public GameObject selectSocialNetworksArea;
	public GameObject friendsArea;
    public GameObject noFriendsTitleView;
    public Transform contentView;
	public InviteFriendView inviteFriendViewPrefab;
	public LoadingViewController loadingViewController;

	SocialNetworkType selectedSocialNetwork;

	/// <summary>
	/// Holds, per network, the IDs of friends invited through this controller. Unlike the rows, it
	/// is not cleared when the view disappears, so invited friends stay hidden on later visits.
	/// </summary>
	public Dictionary<SocialNetworkType, List<string>> invitedFriendsIds    = new Dictionary<SocialNetworkType, List<string>> ();

    ISocialNetwork SocialNetwork
    {
        get
        {
			// Resolved from the current selection on every access, so it always follows the most
			// recent network button pressed.
			return SocialNetworks.GetSocialNetworkByType(selectedSocialNetwork);
		}
    }

    public Dictionary<ISocialProfile, InviteFriendView> friendViews = new Dictionary<ISocialProfile, InviteFriendView>();

    public override void ViewWillAppear()
    {
        selectSocialNetworksArea.SetActive(true);
		friendsArea.SetActive(false);
        base.ViewWillAppear();
    }

    public override void ViewDidDisappear()
    {
		ResetSocialNetowrk();
		// The keys are copied to a list first, because RemoveFriendView removes entries from the
		// dictionary, which cannot change while it is being enumerated.
		List<ISocialProfile> profilesToRemove = this.friendViews.Keys.ToList();
		for(int i = 0; i < profilesToRemove.Count; i ++)
		{
			RemoveFriendView(profilesToRemove[i]);
		}
		friendViews.Clear();

		base.ViewDidDisappear();
    }

    public void OnSelectVKBtn()
    {
		SetSocialNetwork (SocialNetworkType.VKontakte);
    }

	public void OnSelectFBBtn()
	{
		SetSocialNetwork (SocialNetworkType.Facebook);
	}

	void SetSocialNetwork(SocialNetworkType networkType)
	{
		selectedSocialNetwork = networkType;
		this.selectSocialNetworksArea.SetActive(false);
		this.friendsArea.SetActive(true);

		// Creates the empty ID list the first time a network is chosen, so later lookups and the
		// Add in the invite callback find an entry.
		if (!this.invitedFriendsIds.ContainsKey(networkType)) {
			this.invitedFriendsIds[networkType] = new List<string> ();
		}

		LoadFriends();
	}

	void ResetSocialNetowrk()
	{
		selectSocialNetworksArea.SetActive(true);
		friendsArea.SetActive(false);
	}

    void LoadFriends()
    {
		if(loadingViewController != null)
		{
			loadingViewController.StartLoading();
		}
		SocialNetwork.GetFriendsToInvite((state, friendList) =>
		{
			if(state.state != SocialNetworkRequestState.RequestState.Completed)
			{
				ResetSocialNetowrk();
			}
			else
			{
                List<string> localInvitedFriendIds = new List<string>();
                invitedFriendsIds.TryGetValue(selectedSocialNetwork, out localInvitedFriendIds);
                // An empty list shows the no-friends title, and any friend that gets a row hides
                // it again.
                if (friendList.Count == 0)
                {
                    noFriendsTitleView.SetActive(true);
                }
                foreach (var x in friendList)
                {
                    if (!localInvitedFriendIds.Contains(x.Id))
                    {
                        noFriendsTitleView.SetActive(false);
                        InviteFriendView newInviteFriendView = Instantiate(inviteFriendViewPrefab);
                        Transform newInviteFriendTrans = newInviteFriendView.transform;
                        newInviteFriendTrans.SetParent(contentView);
                        newInviteFriendTrans.localScale = Vector3.one;

                        newInviteFriendView.Setup(x, inviteAward);
                        newInviteFriendView.onFriendInvited += OnFriendInvited;
                        // Rows are keyed by profile, which lets OnFriendInvited and
                        // RemoveFriendView find a row from the profile alone.
                        this.friendViews.Add(x, newInviteFriendView);
                    }
                }            
			}
			if(loadingViewController != null)
			{
				loadingViewController.FinishLoading();
			}
		});
    }

    string InviteFriendMessage
    {
        get
        {
            string message = string.Empty;
			string key = "InviteFriendRequest_Message";
			LocalizationManager.TryGetTermTranslation (key, out message);
            return message;
        }
    }

    void OnFriendInvited(ISocialProfile friend)
    {
        // The row shows its loading state until the network answers.
        friendViews[friend].SetLoadingState();
		SocialNetwork.InviteFriend (friend, InviteFriendMessage, (SocialNetworkRequestState state) =>
		{
			// The screen may have closed and removed the row before the answer arrives.
			InviteFriendView view;
			if (state.state == SocialNetworkRequestState.RequestState.Completed) {
				if (friendViews.TryGetValue (friend, out view))
					view.SetInvitedState ();
                // The ID and the award are recorded even when the row is gone, since the invite
                // itself succeeded.
                this.invitedFriendsIds[selectedSocialNetwork].Add(friend.Id);
                User.Player.Wallet.Deposit(inviteAward);
				ExternalAnalytics.LogEventEarnVirtualCurrency (inviteAward.currency.ToString(), inviteAward.amount);
				if (this.inviteAwardSfx != null && this.audioSource != null) 
				{
					this.audioSource.PlayOneShot (this.inviteAwardSfx);
				}
			}
			else if (friendViews.TryGetValue (friend, out view))
			{
				view.SetErrorState();
			}
		});
    }

	void RemoveFriendView(ISocialProfile friend)
	{
		InviteFriendView fv = this.friendViews[friend];
		fv.onFriendInvited -= OnFriendInvited;
		this.friendViews.Remove (friend);
		Destroy (fv.gameObject);
        // Removing the last row brings back the no-friends title.
        this.noFriendsTitleView.SetActive(this.friendViews.Count == 0);
	}
}
