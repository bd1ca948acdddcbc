/*
 * Presents a finished level's result as a chain of timed coroutines. After the view appears and
 * leaderboards are reported, StartDelay waits 2 seconds and OpenScorePhotoPanel shows the score
 * panel. Half a second later ScoreCharge counts the score up over 3 seconds while the rating bar
 * follows it. SetRating then eases the bar and sets the final rating, and EnableContinue shows
 * followers, enables back and continue, and pushes either the rate screen or ads. The share
 * buttons pay inviteAward when a repost completes.
 */
using I2.Loc;
using RalmeNex;
using RalmeNex.Social;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelResultViewController : UIViewController
{
	public Text titleText;
	public Image photoImage;
	public GameObject photoFadeView;
	public ScorePhotoPanelView scorePhotoPanel;
	public Text scoreText;
	public RatingProgressView ratingProgressView;
	public Text newFollowersText;
	public GameObject followersPanel;
	public Button continueBtn;
	public AudioSource scoreChargeSFX;
	public ShareButtonView fbShareBtn;
	public ShareButtonView vkShareBtn;
	public ShareConfig levelsShareConfig;
	public GameObject photoLoadingView;
	public Money inviteAward;
	public AudioClip inviteAwardSfx;
	public MainMenuViewController mainMenuViewController;
	public RateViewController rateViewController;

	private LevelResult levelResult;
	private BundleImageLoader imageLoader;
	/// <summary>
	/// Stays false until EnableContinue has waited, so Back does nothing during the score
	/// animation.
	/// </summary>
	private bool backEnabled = false;
	private float scoreChargeTime = 3f;
	private float setRatingTime = .5f;

	public string NewFollowersText 
	{
		get
		{
			if (levelResult == null)
				return string.Empty;

			string followerTextTemplate = "You got {0} new followers";
			// The plural term is chosen only when more than one follower was awarded. If no
			// translation is found, the English template is kept, and {0} takes the count, e.g. 3
			// gives "You got 3 new followers".
			string followerLanguageTerm = levelResult.FollowersAward > 1 ? "YouGotFollowers" : "YouGotFollower";
			string translation;
			if (LocalizationManager.TryGetTermTranslation(followerLanguageTerm, out translation))
				followerTextTemplate = translation;
			return string.Format(followerTextTemplate, levelResult.FollowersAward);
		}
	}

	public void InitWithLevelResult(LevelResult levelResult)
	{
		this.levelResult = levelResult;
		titleText.text = levelResult.Level.Config.Title;
		imageLoader = new BundleImageLoader();
		photoLoadingView.SetActive(true);
		// Index 0 is shown first and index 1 is requested only once it arrives; index 1 then
		// replaces it and hides the loading view.
		imageLoader.LoadBundleImage(levelResult.Level.ID, levelResult.Level.Config.LargeImagePath, 0, (s1) => {
			photoImage.enabled = true;
			photoImage.sprite = s1;
			imageLoader.LoadBundleImage(levelResult.Level.ID, levelResult.Level.Config.LargeImagePath, 1, (s2) =>  {
				photoImage.sprite = s2;
				photoLoadingView.SetActive(false);
			});
		});
		newFollowersText.text = NewFollowersText;
		followersPanel.SetActive(false);
		continueBtn.gameObject.SetActive(false);
		backEnabled = false;
		navigationController.Push(this, mainMenuViewController);
	}

	public override void ViewWillAppear()
	{
		ratingProgressView.UpdateValues(0f);
		photoFadeView.SetActive(true);
		fbShareBtn.ShowReadyState(inviteAward);
		vkShareBtn.ShowReadyState(inviteAward);

		base.ViewWillAppear();
	}

	public override void ViewDidAppear()
	{
		GameService.Instance.ReportLeaderboards(User.Player);
        StartCoroutine("StartDelay");

        base.ViewDidAppear();
	}

	public override void ViewDidDisappear()
	{
		if (imageLoader != null)
		{
			imageLoader.RemoveHandler();
			imageLoader = null;
		}

		photoImage.sprite = null;
		photoFadeView.SetActive(false);
		base.ViewDidDisappear();
	}

	public void OnVKShareBtn()
	{
		ShareLevel(SocialNetworkType.VKontakte, vkShareBtn);
	}

	public void OnFBShareBtn()
	{
		ShareLevel(SocialNetworkType.Facebook, fbShareBtn);
	}

	private void ShareLevel(SocialNetworkType socialNetworkType, ShareButtonView shareButtonView)
	{
		ISocialNetwork socialNetwork = SocialNetworks.GetSocialNetworkByType(socialNetworkType);
		SocialRepostConfig repostConfig = levelsShareConfig.GetLevelShareConfig(levelResult.Level.ID).GetSocialNetworkConfig(socialNetworkType);
		shareButtonView.ShowLoadingState();
		// Completed deposits the award and marks the button shared; Cancelled and Failed return it
		// to the ready state so the user can share again. Any other state leaves the loading state
		// showing.
		socialNetwork.Repost(repostConfig.ObjectId, repostConfig.Message, (result) => {
			switch(result.state)
			{
				case SocialNetworkRequestState.RequestState.Completed:
					User.Player.Wallet.Deposit(inviteAward);
					ExternalAnalytics.LogEventEarnVirtualCurrency(inviteAward.currency.ToString(), inviteAward.amount);
					if (inviteAwardSfx != null && audioSource != null)
						audioSource.PlayOneShot(inviteAwardSfx);
					shareButtonView.ShowSharedState();
				break;
				case SocialNetworkRequestState.RequestState.Cancelled:
					shareButtonView.ShowReadyState(inviteAward);
				break;
				case SocialNetworkRequestState.RequestState.Failed:
					shareButtonView.ShowReadyState(inviteAward);
				break;
			}
		});
	}

	public void OnContinueBtn()
	{
		Back();
	}

	IEnumerator StartDelay()
	{
		while(true)
		{
			yield return new WaitForSeconds(2f);
			StartCoroutine("OpenScorePhotoPanel");
			break;
		}
	}

	IEnumerator OpenScorePhotoPanel()
	{
		while(true)
		{
			scoreText.text = "0";
			scorePhotoPanel.Show(true);
			yield return new WaitForSeconds(.5f);
			StartCoroutine("ScoreCharge");
			break;
		}
	}

	IEnumerator ScoreCharge()
	{
		float ratingProgress = 0f;
		float timer = 0f;
		float maxSfxPitch = 2f;
		scoreChargeSFX.pitch = 1f;
		scoreChargeSFX.Play();
		while(true)
		{
			yield return new WaitForEndOfFrame();
			// Progress runs from 0 to 1 over scoreChargeTime; e.g. after 1.5 s of 3 with a score
			// of 1000, progress is 0.5, the text shows 500 and the pitch is 1.5.
			float progress = Mathf.Clamp01(timer / scoreChargeTime);
			int currentScore = Mathf.RoundToInt(progress * levelResult.Score);
			scoreText.text = currentScore.ToString();
			ratingProgress = levelResult.GameConfig.levelLikes.GetRaitingProgress(currentScore);
			ratingProgressView.UpdateValues(ratingProgress);
			scoreChargeSFX.pitch = Mathf.Lerp(1f, maxSfxPitch, progress);
			timer += Time.unscaledDeltaTime;
			// Progress is computed before the timer grows, so the last drawn frame may be just
			// under 1, e.g. 2.99 s shows 997 of 1000. For that reason the exact score is written
			// on exit, and the last rating progress is handed to SetRating.
			if (timer > scoreChargeTime)
			{
				scoreText.text = levelResult.Score.ToString();
				StartCoroutine(SetRating(ratingProgress));
				scoreChargeSFX.Stop();
				break;
			}
		}
	}

	IEnumerator SetRating(float currentRatingProgress)
	{
		float timer = 0f;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			// Eases the bar from the charged value down to its whole part over setRatingTime, e.g.
			// 2.7 to 2.0 over 0.5 s, then sets it to levelResult.Rating.
			ratingProgressView.UpdateValues(Mathf.Lerp(currentRatingProgress, Mathf.Floor(currentRatingProgress), Mathf.Clamp01(timer / setRatingTime)));
			timer += Time.unscaledDeltaTime;
			if (timer > setRatingTime)
			{
				ratingProgressView.UpdateValues(levelResult.Rating);
				scorePhotoPanel.Show(false);
				StartCoroutine("EnableContinue");
				break;
			}
		}
	}

	IEnumerator EnableContinue()
	{
		while(true)
		{
			// The followers panel gets 3 seconds when followers were awarded; otherwise the wait
			// is 1 second.
			float time = 3f;
			if (levelResult.FollowersAward > 0)
				followersPanel.SetActive(true);
			else
				time = 1f;
			yield return new WaitForSeconds(time);
			backEnabled = true;
			continueBtn.gameObject.SetActive(true);
			
            // This check lets the rate screen through once per GameVersion.Revision, and only
            // after at least 6 completed levels; in every other case ads are requested instead.
            bool shouldShowRate = User.Player.Settings.RateWasShownAtVersion < GameVersion.Revision;
			if (shouldShowRate && User.Player.GameScenario.CompletedScenarioLevelsCount >= 6)
			{
				navigationController.Push(rateViewController);
				User.Player.Settings.RateWasShownAtVersion = GameVersion.Revision;
			}
			else
				AdvService.Instance.ShowAds(User.Player.GameScenario.CompletedScenarioLevelsCount);
			break;
		}
	}

	public override void Back()
	{
		// Ignored until EnableContinue has finished its wait.
		if (backEnabled)
		{
			scorePhotoPanel.Show(false);
			photoLoadingView.SetActive(false);
			base.Back();
		}
	}
}
