/*
 * Plays levels through the running program: start, the first episode's dialog, the briefing and
 * Play, then taps that place the pointer on balls. The first tests follow whole paths: a win with
 * its finish bonuses, a loss with a bought play-on, in-game boosters, and a seconds level paused
 * under the quit dialog. The rest clear the cup and lay out a few balls by hand to pin down
 * scoring, CupController placement and each ball type's effect. Balls 0.9 apart on a row, or 0.45
 * across and 0.78 up, are 0.9 apart, which is touching and inside Chain's 1.45 reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level through the game screen as the program builds it, then the rules of Combo,
/// CupController and each ball type on a small cup laid out in the built Game.
/// </summary>
public class PlayLevelTests : GameTest
{
    // The program's start (Init, then the main menu with the first episode's dialog answered), then
    // the briefing's Play: a life is spent and the game screen starts the level after the blades.
    static Game Play(int levelIndex, int seed)
    {
        Start();
        // The episode-opened dialog is answered only after 0.4 s of frames.
        Host.RunFor(0.4f);
        Screen<EpisodeOpenedViewController>().OnOkBtn();
        Host.RunFor(0.1f);
        Level level = User.Player.GameScenario.Episodes[0].Levels[levelIndex];
        // Unlocked here, so any index can be played without winning the earlier levels.
        level.Unlock();
        LevelDescriptionViewController briefing = Screen<LevelDescriptionViewController>();
        briefing.InitWithLevel(level);
        Host.RunFor(0.1f);
        // Seeded right before Play so each test gets the same generated cup on every run.
        UnityEngine.Random.InitState(seed);
        briefing.OnPlayBtn();
        // 2.5 s of frames before the game screen must be the current one.
        Host.RunFor(2.5f);
        Assert.Same(Screen<GameViewController>(), Current);
        return UnityEngine.Object.FindObjectOfType<Game>();
    }

    // Frames until done, within these seconds of game time.
    static void RunUntilWithin(float seconds, Func<bool> done)
    {
        // 30 frames per game second, so 60 s allows up to 1800 frames; it stops as soon as done
        // holds.
        for (float t = 0f; t < seconds && !done(); t += 1f / 30)
            Host.RunFrame();
        Assert.True(done());
    }

    static void Clear(Game game)
    {
        // A copy of the list is handed over; one frame then lets Unity carry out the pending
        // destroys.
        game.cupController.RemoveBalls(new List<Ball>(game.cupController.balls));
        Host.RunFrame();
    }

    static Ball Put(Game game, BallType type, BallColor color, float x, float y)
    {
        // Adds the type's prefab in the given colour at an exact spot and returns it as the last
        // ball in the list.
        game.cupController.AddBall(game.ballPrefabs.GetPrefab(type), color, new Vector3(x, y, 0f));
        return game.cupController.balls.Last();
    }

    static Ball At(Game game, Ball old)
    {
        // The ball now standing where old stood, other than old: what a pop or a change of type
        // left there; destroyed entries fail the truth test and are skipped.
        return game.cupController.balls.First(b => b && Vector3.Distance(b.transform.position, old.transform.position) < 0.01f && b != old);
    }

    [Fact]
    public void WinPath_TapsCompleteTheLevel_FinishBonusesSpendStepsLeft_ResultSavedAndRaised()
    {
        Game game = Play(1, 1);
        GameViewController view = Screen<GameViewController>();
        // The screen keeps a prefab and the level runs on a clone, which carries the cup and input
        // controllers on its own object.
        Assert.NotSame(view.gamePrefab, game);
        Assert.Same(game.gameObject, game.cupController.gameObject);
        Assert.Same(game.gameObject, game.inputController.gameObject);
        Level level = game.currentLevel;
        List<Level> raised = new List<Level>();
        User.Player.GameScenario.levelStateUpdated += (s, e, l) => raised.Add(l);
        LevelResult result = null;
        game.onGameFinished += (g, r) => result = r;

        // One tap pops a chain of n and scores 1 + 2 + … + n, so 5 balls give 15; the step label
        // then reads Taps: 14.
        Ball first = Pick(game, true);
        int n = Chain(game, first).Count;
        Tap(first);
        Assert.Equal(n * (n + 1) / 2, game.Progress.Score);
        Assert.Equal("Taps: 14", view.stepText.text);
        Assert.Equal(game.Progress.Score.ToString(), view.scoreText.text);
        // Up to 14 more best taps, stopping as soon as play ends.
        for (int i = 0; i < 14 && game.Progress.IsPlaying; i++)
            Tap(Pick(game, true));

        Assert.True(game.Progress.IsCompleted);
        int stepsLeft = game.Progress.Steps;
        int score = game.Progress.Score;
        Assert.True(stepsLeft > 0);
        // During the finish each step left turns into a StepsBonus ball; the largest number seen
        // at once must equal the steps left, and their pops lift the final score above the score
        // at completion.
        int stepBonuses = 0;
        RunUntilWithin(60f, () =>
        {
            // The game object can be destroyed before the result screen is up, so it is checked
            // first.
            if (game)
                stepBonuses = Math.Max(stepBonuses, game.cupController.balls.Count(b => b.ballType == BallType.StepsBonus));
            return Current is LevelResultViewController;
        });

        Assert.Equal(stepsLeft, stepBonuses);
        Assert.True(result.IsCompleted);
        Assert.True(result.Score > score);
        // One attempt, a win; the highscore and rating saved match the result, followers were
        // paid, and levelStateUpdated was raised for the level.
        Assert.True(level.Data.Attempts.Values.Single());
        Assert.Equal(result.Score, PlayerLevelData.LoadFromPrefs(level.ID).Highscores);
        Assert.Equal(level.Config.GetGameConfig(false).levelLikes.GetRaiting(result.Score), level.Data.Rating);
        Assert.True(result.FollowersAward > 0);
        Assert.Equal(result.FollowersAward, Followers.LoadFromPrefs().Count);
        Assert.Contains(level, raised);
    }

    [Fact]
    public void LossPath_StepsRunOut_PlayOnOfferBoughtThenGivenUp_FailedAttemptSaved()
    {
        // Always tapping the shortest chain keeps the score down until all 12 steps are used and
        // the play-on offer shows.
        Game game = Play(0, 2);
        Level level = game.currentLevel;
        PlayOnViewController playOn = Screen<PlayOnViewController>();
        List<Level> raised = new List<Level>();
        User.Player.GameScenario.levelStateUpdated += (s, e, l) => raised.Add(l);
        LevelResult result = null;
        game.onGameFinished += (g, r) => result = r;

        for (int i = 0; i < 12; i++)
            Tap(Pick(game, false));
        Assert.Same(playOn, Current);
        // The play-on offer pauses the game with timeScale 0.
        Assert.Equal(0f, Time.timeScale);

        // The purchase adds 5 steps on this steps level, where GameProgress.PlayOn alone gives 10
        // on a seconds level, leaves 10 coins and restores time.
        Assert.True(TapButton("PlayOnViewController/shopItemController/buyButton"));
        Host.RunFor(0.2f);
        Assert.Same(Screen<GameViewController>(), Current);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(5, game.Progress.Steps);
        Assert.Equal(10, Coins);

        for (int i = 0; i < 5; i++)
            Tap(Pick(game, false));
        Assert.Same(playOn, Current);
        // Giving up finishes the level as lost: back at the briefing, one play-on counted, a
        // single failed attempt, no highscore, no followers and no levelStateUpdated.
        playOn.OnGiveUpBtn();
        Host.RunFor(2.5f);

        Assert.Same(Screen<LevelDescriptionViewController>(), Current);
        Assert.False(result.IsCompleted);
        Assert.Equal(1, result.PlayOnActivatedCount);
        Assert.False(level.Data.Attempts.Values.Single());
        Assert.Equal(0, level.Data.Highscores);
        Assert.Equal(0, Followers.LoadFromPrefs().Count);
        Assert.Empty(raised);
    }

    [Fact]
    public void InGameBoosters_PanelPausesTheLevel_OwnedBoosterDropsIntoTheCup_MissingOneOpensItsPurchase()
    {
        Game game = Play(1, 3);
        // One bomb owned and the bombs already in the cup counted, so the dropped one can be told
        // apart from generated ones.
        ConsumableItem bombs = User.Player.Inventory.GetConsumableItem("Bomb");
        bombs.Add(1);
        GameObject panel = Screen<GameViewController>().boostersPanelView.panel;
        int inCup = game.cupController.balls.Count(b => b.ballType == BallType.Bomb);

        // Opening the panel pauses with timeScale 0; picking the first booster spends the bomb,
        // closes the panel, restores time and drops one more bomb into the cup.
        Assert.True(TapButton("openPanelButton"));
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        Assert.True(TapButton("boosterButtons_0"));
        Host.RunFor(1f);
        Assert.Equal(0, bombs.Count);
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(inCup + 1, game.cupController.balls.Count(b => b.ballType == BallType.Bomb));

        // With no bombs left, the same button opens the Bomb purchase screen.
        Assert.True(TapButton("openPanelButton"));
        Assert.True(TapButton("boosterButtons_0"));
        Assert.Equal("Bomb", Assert.IsType<ConsumableViewController>(Current).shopItemController.titleText.text);
    }

    [Fact]
    public void SecondsLevel_CountsDown_FrozenWhilePausedWithUnscaledEffectsGoingOn()
    {
        Game game = Play(2, 3);
        int steps = game.Progress.Steps;
        // The seconds count must drop within 1.1 s; the label shows it as 00:ss.
        RunUntilWithin(1.1f, () => game.Progress.Steps < steps);
        steps = game.Progress.Steps;
        Assert.Equal(string.Format("00:{0:D2}", steps), Screen<GameViewController>().stepText.text);
        // The crop effect is started and left mid-run after 0.4 s.
        Tap(game.cupController.balls.First(b => b.ballType == BallType.Crop), 0.4f);
        CropEffect effect = UnityEngine.Object.FindObjectOfType<CropEffect>();
        float lineX = effect.lineRL.position.x;
        int score = game.Progress.Score;

        // Escape for one frame opens the quit dialog; a tap and 5 s then change neither seconds
        // nor score, while the crop effect, which the game name calls unscaled, still moves its
        // line over 20 units.
        Host.SetKeyDown(KeyCode.Escape);
        Host.RunFrame();
        Assert.Same(Screen<QuitGameViewController>(), Current);
        Tap(Pick(game, true), 5f);
        Assert.Equal(steps, game.Progress.Steps);
        Assert.Equal(score, game.Progress.Score);
        Assert.True(effect);
        Assert.True(effect.lineRL.position.x < lineX - 20f);

        // Continuing resumes the countdown: one second later it is one lower.
        Screen<QuitGameViewController>().OnContinueBtn();
        Host.RunFor(1f);
        Assert.Equal(steps - 1, game.Progress.Steps);
    }

    [Fact]
    public void Combo_PopsTouchingSameColourOnce_ScoresComboTimesMultiplier_CountsTask_GivesRewardAndSpecialBall()
    {
        Game game = Play(1, 4);
        Clear(game);
        // Five reds in two touching rows, a blue beside the right end and a separate red pair
        // higher up at y 4.5.
        Ball[] reds = {
            Put(game, BallType.Default, BallColor.Red, -1.8f, 2f), Put(game, BallType.Default, BallColor.Red, -0.9f, 2f),
            Put(game, BallType.Default, BallColor.Red, 0f, 2f), Put(game, BallType.Default, BallColor.Red, -1.35f, 2.78f),
            Put(game, BallType.Default, BallColor.Red, -0.45f, 2.78f) };
        Ball blue = Put(game, BallType.Default, BallColor.Blue, 0.9f, 2f);
        Ball pair = Put(game, BallType.Default, BallColor.Red, 1.8f, 4.5f);
        Put(game, BallType.Default, BallColor.Red, 2.7f, 4.5f);
        Vector3 tapped = reds[0].transform.position;

        // One tap pops each of the five reds once: 1 + 2 + 3 + 4 + 5 = 15, the task drops to 3
        // left, the multiplier becomes 2, and a Bomb takes the tapped spot, but no ChristmasLight
        // appears yet.
        Tap(reds[0]);
        Assert.Equal(1 + 2 + 3 + 4 + 5, game.Progress.Score);
        Assert.All(reds, b => Assert.False(b));
        Assert.True(blue && pair);
        Assert.Equal(3, game.Progress.Tasks[0].CountLeft);
        Assert.Equal(2, game.scoreMultiplier.Current);
        Assert.Contains(game.cupController.balls, b => b.ballType == BallType.Bomb && b.transform.position == tapped);
        Assert.DoesNotContain(game.cupController.balls, b => b.ballType == BallType.ChristmasLight);

        // The pair then scores (1 + 2) × 2 = 6, 21 in all, leaves 1 on the task and gives one
        // ChristmasLight; BallsCount is then 24.
        Tap(pair);
        Assert.Equal(15 + (1 + 2) * 2, game.Progress.Score);
        Assert.Equal(1, game.Progress.Tasks[0].CountLeft);
        Assert.Single(game.cupController.balls, b => b.ballType == BallType.ChristmasLight);
        Assert.Equal(24, game.cupController.BallsCount);
    }

    [Fact]
    public void CupController_DroppedBallsSettleTouching_ReplaceKeepsPlace_BonusBallsFixedOncePlayStops()
    {
        Game game = Play(0, 5);
        CupController cup = game.cupController;
        Clear(game);
        Ball normal = game.ballPrefabs.GetPrefab(BallType.Default);
        // Four reds and four blues dropped with no position: seven settle on the floor at y −3.5,
        // the eighth rests higher on them, and each touches another within 0.91.
        for (int i = 0; i < 8; i++)
            cup.AddBall(normal, i < 4 ? BallColor.Red : BallColor.Blue);
        Assert.All(cup.balls.Take(7), b => Assert.Equal(-3.5f, b.transform.position.y, 3));
        Assert.True(cup.balls[7].transform.position.y > -3f);
        Assert.All(cup.balls, b => Assert.Contains(cup.balls, o => o != b && Vector3.Distance(o.transform.position, b.transform.position) < 0.91f));
        // A drop at x 1.5 lands between 0.6 and 2.4.
        cup.AddBall(normal, BallColor.Green, 1.5f);
        Assert.InRange(cup.balls.Last().transform.position.x, 0.6f, 2.4f);

        Ball old = cup.balls[2];
        Vector3 place = old.transform.position;
        // ReplaceBall keeps the replaced ball's index and position; the old one is gone after a
        // frame.
        Ball bomb = cup.ReplaceBall(old, game.ballPrefabs.GetPrefab(BallType.Bomb), BallColor.Red);
        Host.RunFrame();
        Assert.False(old);
        Assert.Same(bomb, cup.balls[2]);
        Assert.Equal(place, bomb.transform.position);
        // Eight random replacements never take the bomb: it stays at index 2 and eight StepsBonus
        // balls result.
        for (int i = 0; i < 8; i++)
            cup.ReplaceRandomBall(game.ballPrefabs.GetPrefab(BallType.StepsBonus));
        Assert.Same(bomb, cup.balls[2]);
        Assert.Equal(8, cup.balls.Count(b => b.ballType == BallType.StepsBonus));

        // BonusBalls counts the bomb and the eight StepsBonus: 9. Running out of steps leaves it
        // at 9, and a Bomb plus a StepsBonus added afterwards raise it by only one, to 10.
        Assert.Equal(9, cup.BonusBalls.Count);
        while (game.Progress.Steps > 0)
            game.Progress.NextStep();
        Assert.Equal(9, cup.BonusBalls.Count);
        cup.AddBall(game.ballPrefabs.GetPrefab(BallType.Bomb), BallColor.Red);
        cup.AddBall(game.ballPrefabs.GetPrefab(BallType.StepsBonus), BallColor.Red);
        Assert.Equal(10, cup.BonusBalls.Count);
    }

    [Fact]
    public void Bomb_PopsEveryNeighbourButEuropeAtFlatScore_NeighboursChainOn()
    {
        Game game = Play(0, 6);
        Clear(game);
        // A red bomb touching a red, a dislike, a blue light stone and, through that red, a second
        // red; a green Europe ball also touches the bomb.
        Ball bomb = Put(game, BallType.Bomb, BallColor.Red, 0f, 2f);
        Ball[] popped = {
            Put(game, BallType.Default, BallColor.Red, 0.9f, 2f), Put(game, BallType.Dislike, BallColor.Red, -0.9f, 2f),
            Put(game, BallType.StoneLight, BallColor.Blue, -0.45f, 2.78f), Put(game, BallType.Default, BallColor.Red, 1.8f, 2f) };
        Ball europe = Put(game, BallType.Europe, BallColor.Green, 0.45f, 2.78f);

        Tap(bomb);
        Assert.False(bomb);
        Assert.All(popped, b => Assert.False(b));
        // Europe is the one neighbour left standing.
        Assert.True(europe);
        // bomb 1 (flat), red 2, dislike 3 (flat), stone 2 × 4, red 5
        Assert.Equal(1 + 2 + 1 + 8 + 5, game.Progress.Score);
    }

    [Fact]
    public void Crop_GreysBallsOutsideItsFrame_OnlyItselfPops_TakesNoComboReward()
    {
        Game game = Play(0, 7);
        Clear(game);
        // The crop near the bottom with one red beside it; the other reds lie well away, up at y 2
        // or on the floor at the far right.
        Ball crop = Put(game, BallType.Crop, BallColor.Red, 0f, -2f);
        Ball inside = Put(game, BallType.Default, BallColor.Red, 0.9f, -2f);
        Ball[] outside = {
            Put(game, BallType.Default, BallColor.Red, 0f, 2f), Put(game, BallType.Default, BallColor.Red, 0.9f, 2f),
            Put(game, BallType.Default, BallColor.Red, 1.8f, 2f), Put(game, BallType.Default, BallColor.Red, 2.7f, -3.5f) };

        // Only the crop pops, for 1 point, and no bomb reward appears; the red inside keeps its
        // colour, while each ball outside is replaced by a grey one without combo bonus, and the
        // crop's own place gets a non-grey ball.
        Tap(crop);
        Assert.Equal(1, game.Progress.Score);
        Assert.True(inside);
        Assert.Equal(BallColor.Red, inside.ballColor);
        Assert.NotEqual(BallColor.GreyForCrop, At(game, crop).ballColor);
        Assert.All(outside, b => Assert.False(b));
        Assert.All(outside, b => Assert.Equal(BallColor.GreyForCrop, At(game, b).ballColor));
        Assert.All(outside, b => Assert.False(At(game, b).bonusForCombo));
        Assert.DoesNotContain(game.cupController.balls, b => b.ballType == BallType.Bomb);
    }

    [Fact]
    public void DislikeAndStones_CannotBeTapped_StoneScoresDouble_DislikeTurnsANeighbourAfterACombo()
    {
        Game game = Play(0, 8);
        Clear(game);
        Ball red = Put(game, BallType.Default, BallColor.Red, -1.8f, 2f);
        Ball stone = Put(game, BallType.StoneLight, BallColor.Red, -0.9f, 2f);
        Ball dislike = Put(game, BallType.Dislike, BallColor.Red, 0f, 2f);
        Ball hard = Put(game, BallType.StoneHard, BallColor.Blue, 0.45f, 2.78f);
        Ball blue = Put(game, BallType.Default, BallColor.Blue, 0.9f, 2f);

        // Taps on the stone and the dislike do nothing: no score and still 12 steps.
        Tap(stone);
        Tap(dislike);
        Assert.Equal(0, game.Progress.Score);
        Assert.Equal(12, game.Progress.Steps);
        // The red chains into its touching stone, which scores double: 1 + 2 × 2 = 5. The dislike
        // and the hard stone stay, and the blue by the dislike is replaced by an untouchable
        // Dislike.
        Tap(red);
        Assert.Equal(1 + 2 * 2, game.Progress.Score);
        Assert.False(stone);
        Assert.True(dislike && hard);
        Assert.False(blue);
        Assert.Equal(BallType.Dislike, At(game, blue).ballType);
        Assert.False(At(game, blue).IsTouchable);
    }

    [Fact]
    public void Europe_RecoloursColouredBallsByItsFlag_LeavesAnyColourAndOffFlagBalls_OnlyItselfPops()
    {
        Game game = Play(0, 9);
        Clear(game);
        // A red Europe ball with greens near it, one to the far left, one on the far right floor,
        // one high above, and a green ChristmasLight beside it.
        Ball europe = Put(game, BallType.Europe, BallColor.Red, 0f, -2.25f);
        Ball[] balls = {
            Put(game, BallType.Default, BallColor.Green, 0.45f, -1.47f), Put(game, BallType.Default, BallColor.Green, -2.7f, -2.25f),
            Put(game, BallType.Default, BallColor.Green, 2.7f, -3.5f), Put(game, BallType.Default, BallColor.Green, 0f, 2f),
            Put(game, BallType.ChristmasLight, BallColor.Green, 0.9f, -2.25f) };

        // Only the Europe ball pops, for 1 point; every other ball stays in place and takes the
        // colour the comment below lists.
        Tap(europe);
        Assert.False(europe);
        Assert.Equal(1, game.Progress.Score);
        Assert.All(balls, b => Assert.True(b));
        // red flag: red, yellow, red stripes from the top; the last two are off the flag / AnyColor
        Assert.Equal(new[] { BallColor.Red, BallColor.Yellow, BallColor.Red, BallColor.Green, BallColor.AnyColor }, balls.Select(b => b.ballColor));
    }

    [Fact]
    public void ChristmasLight_ChainsLightsWhateverTheirColour_NotOtherBalls()
    {
        Game game = Play(0, 10);
        Clear(game);
        Ball first = Put(game, BallType.ChristmasLight, BallColor.Red, 0f, 2f);
        Ball second = Put(game, BallType.ChristmasLight, BallColor.Blue, 0.9f, 2f);
        Ball red = Put(game, BallType.Default, BallColor.Red, -0.9f, 2f);

        // Two lights of different colours chain as a pair, 1 + 2 = 3, while the touching red
        // default ball stays.
        Tap(first);
        Assert.False(first);
        Assert.False(second);
        Assert.True(red);
        Assert.Equal(1 + 2, game.Progress.Score);
    }
}
