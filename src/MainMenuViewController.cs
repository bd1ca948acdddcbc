/*
 * Runs the main menu. On appear it initialises the level table, the level lists, the wallet and
 * the bottom panel from the player, subscribes to scenario and selection events, and refreshes the
 * counters. On disappear it removes the same subscriptions and terminates those controllers.
 * Selecting a level opens the description view, and episode changes are logged and may open the
 * available or opened episode dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuViewController : UIViewController
{
	public Text postsCountText;
	public Text followersCountText;
	public LevelTableController levelTableController;
	public LevelListController levelListController;
	public TimeLevelListController timeLevelListController;
	public WalletController walletController;
	public BottomPanelController botomPanelController;
	public LevelDescriptionViewController levelDescriptionController;
	public UIViewController quitDialog;
	public BonusDescriptionViewController bonusViewController;
	public EpisodeAvailableViewController episodeAvailableController;
	public EpisodeOpenedViewController episodeOpenedController;
	
	private GameScenario gameScenario;
	/// <summary>
	/// Kept after the first CheckEpisodeState that finds one, so the available-episode dialog opens
	/// automatically only once per controller instance.
	/// </summary>
	private Episode availableEpisode;

	public override void ViewWillAppear()
	{
		gameScenario = User.Player.GameScenario;
		levelTableController.Init(User.Player.GameScenario);
		levelListController.Init(User.Player.GameScenario);
		timeLevelListController.Init(User.Player.GameScenario);
		walletController.Init(User.Player);
		botomPanelController.Init(User.Player, navigationController);
		gameScenario.levelStateUpdated += UpdateValues;
		// Called after levelStateUpdated is subscribed, so level changes it raises refresh the
		// counters. episodeStateUpdated is subscribed afterwards, so episode events raised during
		// this call reach no handler here. UpdateValues then fills the counters even when nothing
		// changed.
		gameScenario.Update(User.Player.Inventory.Followers.Count);
		UpdateValues(gameScenario);
		gameScenario.episodeStateUpdated += EpisodeStateUpdatedHandler;
		levelTableController.onLevelSelected += OnLevelSelected;
		levelTableController.onEpisodeSelected += OpenEpisodeAvailableDialog;
		levelListController.onLevelSelected += OnLevelSelected;
		timeLevelListController.onLevelSelected += OnLevelSelected;
		RemoteConfig.Instance.ActivateFetched();
		base.ViewWillAppear();
	}

	public override void ViewDidAppear()
	{
		base.ViewDidAppear();
		CheckEpisodeState();
		RalmeNex.FirebaseCloud.FirebaseCloud.Instance.SyncLevelProgress(User.Player.GameScenario.Levels);
		RalmeNex.FirebaseCloud.FirebaseCloud.Instance.SyncFollowers(User.Player.Inventory.Followers);
	}
	
	/// <summary>
	/// Removes exactly the handlers added in ViewWillAppear; without this pairing each appearance
	/// would add another subscription and the handlers would run several times.
	/// </summary>
	public override void ViewWillDisappear()
	{
		gameScenario.episodeStateUpdated -= EpisodeStateUpdatedHandler;
		gameScenario.levelStateUpdated -= UpdateValues;
		levelTableController.onEpisodeSelected -= OpenEpisodeAvailableDialog;
		levelTableController.onLevelSelected -= OnLevelSelected;
		levelListController.onLevelSelected -= OnLevelSelected;
		timeLevelListController.onLevelSelected -= OnLevelSelected;
		levelTableController.Terminate();
		levelListController.Terminate();
		timeLevelListController.Terminate();
		walletController.Terminate();
		botomPanelController.Terminate();
		base.ViewWillDisappear();
	}

	public override void ViewDidDisappear()
	{
		base.ViewDidDisappear();
    }

	public override void Back()
	{
		// Back on the main menu never pops; it opens the quit dialog.
		navigationController.Push(quitDialog);
	}

	public void OnHelpBtn()
	{
		bonusViewController.Init(User.Player.GameScenario);
	}

	private void OnLevelSelected(Level level)
	{
		levelDescriptionController.InitWithLevel(level);
	}

	private void CheckEpisodeState()
	{
		if (availableEpisode == null)
		{
			availableEpisode = gameScenario.AvailableEpisode;
			if (availableEpisode != null)
				OpenEpisodeAvailableDialog(availableEpisode);
		}

		Episode openedEpisode = gameScenario.OpenedEpisode;
		// The opened-episode dialog is shown on every check that finds one, unlike the available
		// one.
		if (openedEpisode != null)
			OpenEpisodeOpenedDialog(openedEpisode);
	}

	private void EpisodeStateUpdatedHandler(GameScenario gameScenario, Episode episode)
	{
		if (episode.State == EpisodeState.Opened)
			ExternalAnalytics.LogEpisodeUnlocked(episode.Config.episodeID, User.Player.Inventory.Followers.Count);
		else if (episode.State == EpisodeState.Available)
			ExternalAnalytics.LogEpisodeAvailable(episode.Config.episodeID, User.Player.Inventory.Followers.Count);

		UpdateValues(gameScenario, episode);
	}

	private void UpdateValues(GameScenario gameScenario, Episode episode = null, Level level = null)
	{
		postsCountText.text = gameScenario.CompletedScenarioLevelsCount.ToString();
		followersCountText.text = User.Player.Inventory.Followers.Count.ToString();
		levelListController.UpdateValues();
		levelTableController.UpdateValues();
		timeLevelListController.UpdateValues();
		// Only the levelStateUpdated subscription can pass a level; the calls shown here leave it
		// out.
		if (level != null)
		{
			bonusViewController.InitWithNewLevel(level, gameScenario);
		}
	}

	private void OpenEpisodeAvailableDialog(Episode episode)
	{
		episodeAvailableController.Init(episode, gameScenario, (e) => {
			// Re-checks only once the episode has become Opened, so CheckEpisodeState can show the
			// opened-episode dialog.
			if (episode.State == EpisodeState.Opened)
				CheckEpisodeState();
		});
	}

	private void OpenEpisodeOpenedDialog(Episode episode)
	{
		episodeOpenedController.InitWithEpisode(episode);
	}
}
