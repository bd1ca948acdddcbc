/*
 * Shows a level's details before play and starts it. InitWithLevel fills the view from the level
 * and pushes it. The appear callbacks set up the boosters and a once-per-second refresh of the
 * shot count, and the disappear callbacks stop the coroutines and release the photo loader. The
 * play button spends a life, runs the blade animation and, two seconds later, hands the level to
 * the game view; with no lives it opens the shots view instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelDescriptionViewController : UIViewController
{
	public Text titleText;
	public Image photoImage;
	public Image ratingImage;
	public Image targetRatingImage;
	public List<Sprite> levelRatingSprites;
	public List<Sprite> targetRatingSprites;
	public Text targetScoreText;
	public Text taskDescriptionText;
	public Text shotsCountText;
	public GameObject spendShotEffect;
	public GameObject descriptionPanel;
	public Animator bladeAnimationCtrl;
	public AudioClip bladeSFX;
	public AudioClip backSFX;
	public Button playBtn;
	public BoostersController boostersController;
	public ShotsViewController shotsViewController;
	public MainMenuViewController mainMenuViewController;
	public GameViewController gameViewController;
	public GameObject photoLoadingView;

	private BundleImageLoader imageLoader;
	private Level level;
	/// <summary>
	/// Cleared by LoadGameScene so back is ignored once play has started; ViewWillAppear sets it
	/// true again.
	/// </summary>
	private bool backEnabled = true;


	public void InitWithLevel(Level level)
	{
		this.level = level;

		titleText.text = level.Config.Title;
		// The photo is loaded only for completed levels. Index 0 is loaded and shown first, and
		// index 1 is requested only when it arrives; index 1 then replaces the sprite and hides
		// the loading view.
		if (level.IsCompleted)
		{
			imageLoader = new BundleImageLoader();
			photoLoadingView.SetActive(true);
			imageLoader.LoadBundleImage(level.ID, level.Config.LargeImagePath, 0, (s1) => {
				photoImage.enabled = true;
				photoImage.sprite = s1;
				imageLoader.LoadBundleImage(level.ID, level.Config.LargeImagePath, 1, (s2) =>  {
					photoImage.sprite = s2;
					photoLoadingView.SetActive(false);
				});
			});
		} else
			photoImage.enabled = false;

		descriptionPanel.SetActive(true);
		// Both ratings index straight into the sprite lists, so each list needs an entry for every
		// rating value the level can return.
		ratingImage.sprite = levelRatingSprites[level.Data.Rating];
		targetRatingImage.sprite = targetRatingSprites[level.TargetRating];
		targetScoreText.text = level.GetTargetScore().ToString();
		playBtn.enabled = true;
		taskDescriptionText.text = level.Config.Descriprion;

		bladeAnimationCtrl.Play("Init");
		navigationController.Push(this, mainMenuViewController);
	}

	public override void ViewWillAppear()
	{
		backEnabled = true;
		boostersController.Init(level.Config.GetGameConfig(LevelEasyModeService.LevelEasyMode(level)).availableBoosters, User.Player);
		spendShotEffect.SetActive(false);

		base.ViewWillAppear();
	}

	public override void ViewDidAppear()
	{
		if (!User.Player.Inventory.Lives.IsAnyLives)
			ExternalAnalytics.LogNoMoreShots(User.Player.GameScenario.CompletedScenarioLevelsCount);

		StartCoroutine("UpdateShotsValues");
		base.ViewDidAppear();

        AdvService.Instance.ShowAds(User.Player.GameScenario.CompletedScenarioLevelsCount);
	}

	public override void ViewWillDisappear()
	{
		StopAllCoroutines();
		base.ViewWillDisappear();
    }

    public override void ViewDidDisappear()
	{
		if (imageLoader != null)
		{
			imageLoader.RemoveHandler();
			imageLoader = null;
		}

		photoImage.sprite = null;
		photoImage.enabled = false;
		boostersController.Terminate();
		base.ViewDidDisappear();
	}

	public override void Back()
	{
		if (backEnabled)
		{
			photoLoadingView.SetActive(false);
			audioSource.PlayOneShot(backSFX);
			base.Back();
		}
	}

	public void OnPlayBtn()
	{
		if (User.Player.Inventory.Lives.IsAnyLives)
		{
			User.Player.Inventory.Lives.SpendLife();
			descriptionPanel.SetActive(false);
			photoImage.enabled = false;
			audioSource.PlayOneShot(bladeSFX);
			bladeAnimationCtrl.Play("CameraBlades");
			StartCoroutine("LoadGameScene");
			// SpendLife is called either way; the spend effect appears only when lives are not
			// unlimited.
			if (!User.Player.Inventory.Lives.IsUnlimited)
				spendShotEffect.SetActive(true);
		} else
			navigationController.Push(shotsViewController);
	}

	IEnumerator LoadGameScene()
	{
		backEnabled = false;
		playBtn.enabled = false;
		// Waits two real seconds after the blades start. Unscaled time keeps the delay the same
		// whatever Time.timeScale is. If the view disappears first, StopAllCoroutines ends this
		// before the game view is started.
		float timer = 2f;
		while (true)
		{
			yield return null;
			timer -= Time.unscaledDeltaTime;
			if (timer <= 0f)
			{
				gameViewController.InitWithLevel(level);
				break;
			}
		}
	}

	IEnumerator UpdateShotsValues()
	{
		// Starts at 1 so the first pass writes the count at once; after that the text refreshes
		// about once per second, e.g. at 1.0 s accumulated it writes and resets to 0.
		float updateShotsTimer = 1f;
		while (true)
		{
			if (updateShotsTimer >= 1f)
			{
				shotsCountText.text = User.Player.Inventory.Lives.IsUnlimited ? "∞" : User.Player.Inventory.Lives.AvailableLivesCount.ToString();
				updateShotsTimer = 0f;
			}
			yield return null;
			updateShotsTimer += Time.deltaTime;
		}
	}
}
