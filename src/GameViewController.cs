/*
 * Screen that runs one level. It instantiates the game, binds the score, steps, rating, target and
 * multiplier views to it, and hands off to other screens. Listeners are attached in ViewDidAppear
 * and detached across ViewWillDisappear and ViewDidDisappear, where the game object is also
 * destroyed. Back opens the quit dialog while the game is paused, and running out of steps opens
 * the play-on dialog. A finished game waits two seconds before the result screen or the level
 * description is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalmeNex;
using UnityEngine;
using UnityEngine.UI;

public class GameViewController : UIViewController
{
    public Game gamePrefab;

    public SoundManager soundManager;
	public AudioClip inMenuMusic;
	public AudioClip inGameMusic;

    public GameTargetPanelView targetPanelView;
    public ScoreMultiplierBarView scoreMultiplierBarView;
	public Text scoreText;
	public RatingProgressView ratingView;
    public GameObject stepsView;
    public Text stepText;
    public MainMenuViewController mainMenuViewController;
    public LevelResultViewController levelResultViewController;
    public LevelDescriptionViewController levelDescriptionController;
    public QuitGameViewController quitController;
    public PlayOnViewController playOnController;
    public InGameBoostersController boostersController;
    public BoosterInGamePanelView boostersPanelView;
    public TutorialController tutorial;

    Game game;
    Level currentLevel;
    bool backEnabled = true;

    public void InitWithLevel(Level level)
    {
        this.backEnabled = true;
        
        this.currentLevel = level;
        // A new game instance is created for each level; ViewDidDisappear destroys it and clears
        // the reference, so InitWithLevel must run again before the screen is shown.
        this.game = Instantiate(gamePrefab, Vector3.zero, Quaternion.identity);
        this.game.Init(currentLevel, User.Player);

        ratingView.UpdateValues(0f);
        scoreText.text = "0";
        stepText.text = game.StepsText;
        targetPanelView.Setup(game);
        scoreMultiplierBarView.Setup(game);
        boostersPanelView.Close();
        
        ExternalAnalytics.LogLevelStarted(game.currentLevel.ID, level.Data.Attempts.Count, level.Data.WasCompleted);

        navigationController.Push(this);
    }

	public override void ViewWillAppear()
	{
		// Unused assets are released on entry and again on exit, so resources from the previous
		// screen and from the finished game are not kept loaded.
		Resources.UnloadUnusedAssets();
		base.ViewWillAppear();
        boostersController.Init(game, User.Player);
		soundManager.SwitchMusic(inGameMusic);
	}

    public override void ViewDidAppear()
    {
        stepsView.SetActive(true);
        // Handlers are attached here rather than in InitWithLevel, so they are tied to the time
        // the screen is visible.
        game.Progress.onScoreChanged += HandleonScoreChanged;
        game.onStepsFinished += OnStepsFinished;
        game.onGameFinished += OnGameFinished;
        game.Progress.onStepChanged += OnStepChanged;
        boostersPanelView.onShowStateChanged += OnShowStateChanged;
        base.ViewDidAppear();

        tutorial.InitWithGame(game);
    }

    void OnStepChanged()
    {
        stepText.text = game.StepsText;
    }

	void HandleonScoreChanged (GameProgress progress, int score)
	{
		scoreText.text = score.ToString();
		ratingView.UpdateValues(progress.RatingProgress);
		targetPanelView.UpdateValues(progress.Tasks);
        scoreMultiplierBarView.UpdateBar(game.scoreMultiplier);
	}

    public override void ViewWillDisappear()
    {
        game.onStepsFinished -= OnStepsFinished;
		game.Progress.onScoreChanged -= HandleonScoreChanged;
		base.ViewWillDisappear();
		soundManager.SwitchMusic(inMenuMusic);
        tutorial.Terminate();
    }

    public override void ViewDidDisappear()
    {
        boostersController.Terminate();
        boostersPanelView.onShowStateChanged -= OnShowStateChanged;
		Destroy(game.gameObject);
        stepsView.SetActive(false);
        game = null;
        Resources.UnloadUnusedAssets();
        base.ViewDidDisappear();
    }

    public void OnQuitBtn()
    {
        Back();
    }

    public override void Back()
    {
        if (!backEnabled)
        {
            return;
        }
        game.Pause(true);
        // The game stays paused while the dialog is open. Whatever the player chooses, the game is
        // unpaused afterwards, and QuitGame runs first when the player gives up.
        quitController.InitWithGame(game, (bool isQuit) => { 
            if(isQuit)
            {
                ExternalAnalytics.LogGiveUp(game.currentLevel.ID, game.currentLevel.Data.Attempts.Count, game.currentLevel.Data.WasCompleted);
                game.QuitGame();
            }
            game.Pause(false);
        });
    }

    void OnShowStateChanged(bool shown)
    {
        Debug.Log("Callback that panel was shown: " + shown);
        // While the boosters panel is shown, Back is ignored and the game is paused; closing the
        // panel re-enables both.
        this.backEnabled = !shown;
        game.Pause(shown);

    }
	
    void OnStepsFinished(Game game)
    {
        // Here the game is unpaused before quitting, which is the reverse of the order used in
        // Back.
        playOnController.InitWithGame(game, (bool isQuit) =>
        {
            game.Pause(false);
            if (isQuit)
            {
                game.QuitGame();
            }
        });
    }

    void OnGameFinished(Game game, LevelResult result)
    {
        if (result.IsCompleted)
        {
            ExternalAnalytics.LogLevelComplete(result.Level.ID, result.Rating, result.Score, result.Level.Data.Wins, result.Level.Data.Attempts.Count);
        }
        else
        {
            ExternalAnalytics.LogLevelFailed(result.Level.ID, result.Rating, result.Level.Data.Wins, result.Level.Data.Attempts.Count);
        }

        ExternalAnalytics.LogLevelFinished(result.Level.ID);

        StartCoroutine(NextScreen(result));
    }

	IEnumerator NextScreen(LevelResult levelResult)
	{
		// The flag is set before the delay, so Back cannot open the quit dialog during the
		// two-second wait or afterwards. A completed level then goes to the result screen, and a
		// failed one goes back to the level description.
		backEnabled = false;
        yield return new WaitForSeconds(2);
		if (levelResult.IsCompleted)
		{
            levelResultViewController.InitWithLevelResult(levelResult);
		}
		else
		{
			levelDescriptionController.InitWithLevel(levelResult.Level);
		}
	}
}
