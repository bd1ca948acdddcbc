/*
 * Runs one play session of a level. Init sets up the background, score multiplier, progress
 * tracker, combo and the starting cup of balls, with any selected boosters spent and added. Player
 * taps start combos, and each activated combo item updates the score, tasks and multiplier. When a
 * combo ends, the cup is refilled and the end of the game is checked. Once the level is won, a
 * chain of finish bonuses runs, linking ActivateFinishBonuses, combos, and the step-bonus
 * coroutines in a loop. The loop ends in QuitGame, which builds the LevelResult, awards followers,
 * stores the result and raises onGameFinished. Seconds levels also run a once-per-second countdown
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoBehaviour
{
    public Action<Game> onStepsFinished;
    public Action<Game, LevelResult> onGameFinished;

    public SpriteRenderer backgroundView;
    public InputController inputController;
    public CupController cupController;
    public BallPrefabsConfig ballPrefabs;
    public ScoreVoicesConfig scoreVoiceConfig;

    public GameObject levelCompletedEffect;
    public GameObject levelFailedEffect;
    public GameObject megaPopularEffect;
    public GameObject timeIsOverEffectPrefab;
    public GameObject timeTickEffectPrefab;
    public ScoreMultiplier scoreMultiplier;

    public Level currentLevel;
    private bool easyMode = false;

    private LevelGameConfig currentGameConfig;
    public LevelGameConfig GameConfig
    {
        get
        {
            // Cached on first read, so easyMode must already be set by then. Init assigns it
            // before anything reads GameConfig.
            if (currentGameConfig == null)
            {
                currentGameConfig = currentLevel.Config.GetGameConfig(easyMode);
            }
            return currentGameConfig;
        }
    }
    public GameProgress Progress { get; private set; }
    public string StepsText
    {
        get
        {
            // Steps levels show the remaining taps. Other levels show Steps as seconds formatted
            // m:ss, so 75 gives "01:15". Minus signs are stripped from both parts. The hard-coded
            // templates are used when no localized term exists.
            if (currentLevel.Config.type == LevelType.Steps)
            {
                string tapsLable = "Taps: {0}";
                string key = "TapsLeft";
                string translation;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(key, out translation))
                    tapsLable = translation;
                return string.Format(tapsLable, Progress.Steps);
            }

            else
            {
                TimeSpan ts = TimeSpan.FromSeconds(Progress.Steps);
                string timeStr = string.Format("{0}:{1}", ts.Minutes.ToString("D2").Replace("-", string.Empty),
                                                    ts.Seconds.ToString("D2").Replace("-", string.Empty));
                string scLabel = "{0}";
                string key = "SecondsLeft";
                string translation;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(key, out translation))
                    scLabel = translation;
                return string.Format(scLabel, timeStr);
            }

        }
    }

    public void Pause(bool flag)
    {
        isPaused = flag;
        // A time scale of 0 also freezes the WaitForSeconds countdowns and makes Time.deltaTime
        // zero, so timers and combos stop while paused.
        Time.timeScale = isPaused ? 0 : 1;
    }

    [ContextMenu("SaveBallsPositionstoTheConfig")]
    public void SaveBallsPositionstoTheConfig()
    {
        // Editor helper that overwrites the default config's saved start positions with the
        // current ball positions. Init places balls at these positions by index.
        currentLevel.Config.defaultGameConfig.prewarmBallsPositions = new List<Vector3>();
        foreach (var item in cupController.balls)
        {
            currentLevel.Config.defaultGameConfig.prewarmBallsPositions.Add(item.GoTransform.position);
        }
    }

    List<string> activatedBoosters = new List<string>();

    public void Init(Level level, Player player)
    {
        this.player = player;
        currentLevel = level;
        easyMode = LevelEasyModeService.LevelEasyMode(currentLevel);
        backgroundView.sprite = Resources.Load<Sprite>(currentLevel.Config.BackgroundPath);
        if (level.Config.backGroundOffset)
        {
            var trans = backgroundView.transform;
            trans.position = new Vector3(-trans.position.x, trans.position.y, trans.position.z);
        }
        // Multiplier and progress are created before boosters are spent or balls are spawned. The
        // Combo instance is reused for every combo in the session.
        scoreMultiplier = new ScoreMultiplier(GameConfig.scoreMultiplier);
        inputController.onBallTouched += OnBallTouched;
        Progress = new GameProgress(GameConfig, currentLevel.Config.type);
        combo = new Combo();
        combo.onComboItemActivated += OnBallActivated;
        if (currentLevel.Config.type == LevelType.Seconds)
        {
            // Starts the once-per-second countdown only for Seconds levels. Steps levels count
            // taps in OnBallTouched instead.
            StartCoroutine("NextTimeStep");
        }

        List<PrewarmBall> ballTypesToSpawn = new List<PrewarmBall>();

        foreach (PrewarmBall item in GameConfig.prewarmBalls)
        {
            // Configured prewarm balls are capped at ballsInCup. Boosters below are appended past
            // that cap, and default balls then fill any shortfall. For example, with ballsInCup
            // 10, 3 prewarm balls and 1 booster, 6 default balls are added. With 12 prewarm balls,
            // 10 are taken, the booster makes 11, and no filler is added.
            if (ballTypesToSpawn.Count < GameConfig.ballsInCup)
            {
                ballTypesToSpawn.Add(item);
            }
            else
            {
                break;
            }
        }

        foreach (BallType item in GameConfig.availableBoosters)
        {
            var boosterItem = player.Inventory.GetConsumableItem(item.ToString());
            // A booster joins the cup only if the player selected it and one unit is actually
            // spent. Successful spends are logged and recorded for the result.
            if (boosterItem.Selected)
            {
                if (boosterItem.Spend(1))
                {
                    ballTypesToSpawn.Add(new PrewarmBall(item, BallColor.AnyColor));
                    ExternalAnalytics.LogBoosterActivated(boosterItem.ID, level.Config.ID, level.IsCompleted);
                    activatedBoosters.Add(boosterItem.ID);
                }
            }
        }


        while (ballTypesToSpawn.Count < GameConfig.ballsInCup)
        {
            ballTypesToSpawn.Add(new PrewarmBall(GameConfig.defaultBallType, BallColor.AnyColor));
        }

        // Shuffles by sorting on a fresh Guid per ball when randomization is enabled. Otherwise
        // the prewarm, booster, default order is kept.
        List<PrewarmBall> ballTypesToSpawnRandom = GameConfig.randomizePrewarmBalls ? ballTypesToSpawn.OrderBy(a => Guid.NewGuid()).ToList() : ballTypesToSpawn;

        for (int i = 0; i < ballTypesToSpawnRandom.Count; i++)
        {
            PrewarmBall currentBall = ballTypesToSpawnRandom[i];
            Ball ball = ballPrefabs.GetPrefab(currentBall.ballType);
            BallColor color = currentBall.color == BallColor.AnyColor ? GameConfig.RandomColor : currentBall.color;


            // Placement precedence: a saved position at the same index first, then the ball's own
            // custom offset, then wherever the cup controller places it by default.
            if (GameConfig.prewarmBallsPositions.Count > i)
            {
                Vector3 pos = GameConfig.prewarmBallsPositions[i];
                cupController.AddBall(ball, color, pos);
            }
            else if (currentBall.customPositionOffset)
            {
                cupController.AddBall(ball, color, currentBall.positionOffset);
            }
            else
            {
                cupController.AddBall(ball, color);
            }
        }
    }


    [ContextMenu("AddBooster")]
    public void AddBooster()
    {
        // Debug entry that picks a random configured booster type. If one unit can be spent, it
        // adds 70 balls of that type; otherwise it only logs.
        int index = UnityEngine.Random.Range(0, GameConfig.availableBoosters.Count);
        BallType item = GameConfig.availableBoosters[index];
        var boosterItem = player.Inventory.GetConsumableItem(item.ToString());
        if (boosterItem.Spend(1))
        {

            for (int i = 0; i < 70; i++)
            {
                AddBooster(item);
            }

            activatedBoosters.Add(boosterItem.ID);
        }
        else
        {
            Debug.Log("Booster is not exist " + item.ToString());
        }

    }

    public void AddBooster(BallType booster)
    {
        cupController.AddBall(ballPrefabs.GetPrefab(booster), GameConfig.RandomColor);
    }

    private Player player;

    private IEnumerator NextTimeStep()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (Progress.IsPlaying && isGameover == false)
            {
                Progress.NextStep();
                // The final five seconds (Steps <= 5) spawn the time-is-over effect instead of the
                // normal tick.
                Instantiate(Progress.Steps <= 5 ? timeIsOverEffectPrefab : timeTickEffectPrefab);
                if (Progress.IsPlaying == false)
                {
                    FinishThisGame();
                }
            }
        }
    }

    private void FinishThisGame()
    {
        // Deferred while a combo runs. OnComboFinish calls this again once the combo has ended.
        if (combo.IsActive) return;
        if (Progress.IsCompleted)
        {
            // A won level goes into the finish bonus chain. A lost one raises onStepsFinished,
            // leaving the listener to decide what happens next.
            Invoke("ActivateFinishBonuses", 0.75f);
        }
        else if (onStepsFinished != null)
        {
            onStepsFinished(this);
        }
    }

    private void ActivateFinishBonuses()
    {
        // The mega popularity effect plays at most once, and only when steps remain or bonus balls
        // are waiting.
        if (megaPopularity == false)
        {
            if (Progress.IsFinished == false || cupController.BonusBalls.Count > 0)
            {
                Instantiate(megaPopularEffect, Vector3.zero, Quaternion.identity);
                megaPopularity = true;
            }
        }

        // Each pass does one thing. It fires a random bonus ball as a combo, whose finish
        // re-enters here through FinishThisGame. Or it spends remaining steps as bonus balls. Or,
        // when neither is left, it quits.
        if (cupController.BonusBalls.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, cupController.BonusBalls.Count);
            StartCombo(cupController.BonusBalls[index]);
        }
        else if (Progress.IsFinished == false)
        {
            StartCoroutine("StartSpawnStepBonuses");
        }
        else
        {
            QuitGame();
        }
    }

    IEnumerator StartSpawnStepBonuses()
    {
        // Despite the loop, this waits two seconds and starts SpawnStepBonus exactly once.
        while (true)
        {
            yield return new WaitForSeconds(2.0f);
            StartCoroutine("SpawnStepBonus");
            break;
        }
    }

    IEnumerator SpawnStepBonus()
    {
        while (true)
        {
            // Every half second, one random ball becomes a step bonus ball and one step is
            // consumed. With 3 steps left, three balls are replaced over 1.5 seconds. Then
            // ActivateFinishBonuses runs again and fires them as combos.
            yield return new WaitForSeconds(0.5f);
            cupController.ReplaceRandomBall(ballPrefabs.GetPrefab(GameConfig.stepsBonusBallType));
            Progress.NextStep();
            if (Progress.IsFinished)
            {
                Invoke("ActivateFinishBonuses", 1.5f);
                break;
            }
        }
    }

    private bool isGameover = false;
    public void QuitGame()
    {
        // The isGameover flag makes the result be recorded only once and also stops the countdown
        // from stepping further.
        if (isGameover) return;
        isGameover = true;
        List<bool> states = new List<bool>();
        foreach (var item in Progress.Tasks)
        {
            states.Add(item.IsCompleted);
        }
        // A win requires both completion and zero steps left. The finish bonus chain uses up any
        // remaining steps before quitting.
        LevelResult result = new LevelResult(currentLevel, Progress.IsFinished && Progress.IsCompleted, Progress.Score, states, activatedBoosters, Progress.PlayOnActivatedCount, easyMode);

        if (result.FollowersAward > 0)
        {
            // The award was computed in the LevelResult constructor from the level's stored
            // rating, which is read before SetResult below updates the level.
            player.Inventory.Followers.Add(result.Level.ID, result.FollowersAward);
        }

        currentLevel.SetResult(result.IsCompleted, result.Score, result.Rating);

        GameObject prefab = (result.IsCompleted ? levelCompletedEffect : levelFailedEffect);
        Instantiate(prefab, Vector3.zero, Quaternion.identity);

        if (onGameFinished != null)
        {
            onGameFinished(this, result);
        }
    }

    private bool isPaused = false;
    private bool megaPopularity = false;

    private void OnBallTouched(Ball ball)
    {
        // Taps are ignored while paused, on balls already activated, during a running combo, or
        // once play has ended.
        if (isPaused || 
            ball.isActivated || 
            combo.IsActive || 
            Progress.IsPlaying == false)
        {
            return;
        }

        StartCombo(ball);
        // Only Steps levels spend a step per started combo; Seconds levels are paced by the
        // countdown.
        if (currentLevel.Config.type == LevelType.Steps)
        {
            Progress.NextStep();
        }
    }

    private void OnBallActivated(ComboItem comboItem)
    {
        // Game effects, task updates and multiplier counting apply only to balls actually
        // activated. Every combo item adds its score.
        if (comboItem.ball.isActivated)
        {
            comboItem.ball.PerformGameChanges(this);
            Progress.UpdateTasks(comboItem.ball);
            scoreMultiplier.UpdateMultiplier(comboItem.ball);
        }
        Progress.AddScore(comboItem.score);
    }

    private Combo combo = null;
    private void StartCombo(Ball ball)
    {
        // Progress is recorded before the combo so the score voice can be chosen from the gain.
        // The multiplier is read at combo start, so increases during a combo apply only to the
        // next one.
        levelProgressBeforeCombo = Progress.LevelProgress;
        foreach (var item in cupController.balls)
        {
            item.PerformGameChangesOnComboStart(this);
        }
        combo.NewCombo(ball, scoreMultiplier.Current);
        StartCoroutine("UpdateCombo");
    }

    private IEnumerator UpdateCombo()
    {
        while (true)
        {
            // Advances the combo once per frame by scaled delta time until it reports inactive.
            yield return new WaitForEndOfFrame();
            combo.UpdateCombo(Time.deltaTime);
            if (!combo.IsActive)
            {
                OnComboFinish(combo);
                break;
            }
        }
    }

    private float levelProgressBeforeCombo = 0;

    private void OnComboFinish(Combo combo)
    {
        AudioClip scoreVoice = scoreVoiceConfig.GetVoiceByLevelProgressRate(Progress.LevelProgress - levelProgressBeforeCombo);

        // The first combo ball's position is read before the activated balls are removed, and the
        // reward ball spawns there.
        Vector3 pos = combo.comboItems[0].ball.GoTransform.position;
        cupController.RemoveBalls(combo.ActivatedBalls);
        for (int i = 0; i < cupController.balls.Count; i++)
        {
            cupController.balls[i].PerformGameChangesOnComboFinish(this);
        }
        BallType rewardBallType;
        if (GameConfig.GetRewardBallType(combo.BonusCombo, out rewardBallType))
        {
            Ball ball = cupController.SpawnBall(ballPrefabs.GetPrefab(rewardBallType), pos, true);
            ball.SetColor(GameConfig.RandomColor);
        }

        // Special balls are chosen from the score before and after this combo, so thresholds
        // crossed by the combo trigger them.
        var specialBalls = GameConfig.GetSpecialBalls(Progress.Score, Progress.Score - combo.Score);
        foreach (var item in specialBalls)
        {
            BallColor color = item.color == BallColor.AnyColor ? GameConfig.RandomColor : item.color;
            var prefab = ballPrefabs.GetPrefab(item.ballType);

            cupController.AddBall(prefab, color);
        }
        // Tops the cup back up to ballsInCup. If BallsCount reports 16 with ballsInCup 20, four
        // default balls are added.
        int missingBalls = GameConfig.ballsInCup - cupController.BallsCount;
        for (int i = 0; i < missingBalls; i++)
        {
            cupController.AddBall(ballPrefabs.GetPrefab(GameConfig.defaultBallType), GameConfig.RandomColor);
        }
        // Guarantees at least one touchable ball, even if that puts the cup one over ballsInCup.
        if (!cupController.IsAnyTouchableBall)
        {
            cupController.AddBall(ballPrefabs.GetPrefab(GameConfig.defaultBallType), GameConfig.RandomColor);
        }
        if (scoreVoice != null)
        {
            AudioSource.PlayClipAtPoint(scoreVoice, Vector3.zero);
        }

        // Runs after the refill so that finish bonuses and play-on start from a full cup.
        if (Progress.IsPlaying == false)
        {
            FinishThisGame();
        }
    }

}
