/*
 * Exercises the player model with no screens: level results and followers, time-episode unlocks,
 * rating thresholds, GameProgress steps, tasks and rating events, lives, boosters, migration of
 * old PlayerPrefs keys and the merge of cloud level data. Finish repeats what the game does after
 * a level: it builds a LevelResult, pays its follower award, saves the result and updates the
 * scenario with the new follower total. Saved state is checked with Host.Reset followed by a new
 * Player that reads the same PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RalmeNex.FirebaseCloud;
using UnityEngine;
using Xunit;
using RealDateTime = RalmeNex.RealDateTime;

/// <summary>
/// One test per model rule the game rests on, driven as the game drives them.
/// </summary>
public class ModelTests : GameTest
{
    /// <summary>
    /// Updates the scenario with the current follower count, then unlocks the first episode so its
    /// first level can be played.
    /// </summary>
    static GameScenario OpenFirstEpisode()
    {
        GameScenario scenario = User.Player.GameScenario;
        scenario.Update(User.Player.Inventory.Followers.Count);
        scenario.Episodes[0].Unlock();
        return scenario;
    }

    // What Game.QuitGame and the main menu do with a finished level.
    static LevelResult Finish(Level level, bool completed, int score)
    {
        // The remaining constructor arguments are given empty lists, zero and false.
        LevelResult result = new LevelResult(level, completed, score, new List<bool>(), new List<string>(), 0, false);
        // A zero award adds no followers transaction.
        if (result.FollowersAward > 0)
            User.Player.Inventory.Followers.Add(level.ID, result.FollowersAward);
        level.SetResult(result.IsCompleted, result.Score, result.Rating);
        // The scenario is updated with the follower total after the result is saved, as the game
        // does after a level.
        User.Player.GameScenario.Update(User.Player.Inventory.Followers.Count);
        return result;
    }

    static LevelLikesInfo Likes(Level level)
    {
        // Bronze, silver and gold score thresholds and follower rewards from the level's game
        // config, asked for with false.
        return level.Config.GetGameConfig(false).levelLikes;
    }

    [Fact]
    public void Level_ResultSavedAndUnlocksNext_FollowersPayOnlyTheRatingGained_KeptAfterRestart()
    {
        GameScenario scenario = OpenFirstEpisode();
        Level first = scenario.Episodes[0].Levels[0];
        Assert.True(first.IsUnlocked);
        LevelLikesInfo likes = Likes(first);

        // A loss even at gold score pays nothing and unlocks nothing; a bronze win pays bronze
        // followers; gold then pays only gold minus bronze; a later silver win pays 0, so the
        // total equals the gold reward.
        Assert.Equal(0, Finish(first, false, likes.goldLikeScore).FollowersAward);
        Assert.False(scenario.Episodes[0].Levels[1].IsUnlocked);
        Assert.Equal(likes.bronzeLikeFollowers, Finish(first, true, likes.bronzeLikeScore).FollowersAward);
        Assert.Equal(likes.goldLikeFollowers - likes.bronzeLikeFollowers, Finish(first, true, likes.goldLikeScore).FollowersAward);
        Assert.Equal(0, Finish(first, true, likes.silverLikeScore).FollowersAward);
        Assert.Equal(likes.goldLikeFollowers, User.Player.Inventory.Followers.Count);

        // A new Player over the same PlayerPrefs: four attempts, three of them wins, the gold
        // score as highscore, rating 3, and only the second level unlocked.
        Host.Reset();
        GameScenario restarted = new Player().GameScenario;
        Level saved = restarted.GetLevelById(first.ID);
        Assert.Equal(4, saved.Data.Attempts.Count);
        Assert.Equal(3, saved.Data.Wins);
        Assert.Equal(likes.goldLikeScore, saved.Data.Highscores);
        Assert.Equal(3, saved.Data.Rating);
        Assert.True(restarted.Episodes[0].Levels[1].IsUnlocked);
        Assert.False(restarted.Episodes[0].Levels[2].IsUnlocked);
    }

    [Fact]
    public void TimeEpisode_UnlocksOneLevelAtATime_AfterItsMinutes()
    {
        // The PlayerPrefs key holding the time episode's last update time as an invariant-culture
        // string.
        const string updatedKey = "User.Player.TimeEpisodeUpdated.Time";
        TimeEpisodeConfig config = Resources.Load<GameScenarioConfig>(Player.gameScenarioAssetName).timeEpisode;
        int minutes = config.levels[1].minutesForUnlock;
        Assert.True(config.levels[0].minutesForUnlock <= minutes);
        // Backdated one minute past the second level's wait, so elapsed time alone never holds an
        // unlock back here.
        PlayerPrefs.SetString(updatedKey, DateTime.UtcNow.AddMinutes(-minutes - 1).ToString(CultureInfo.InvariantCulture));
        TimeEpisode episode = User.Player.GameScenario.TimeEpisode;

        // Its ball types are in no unlocked level yet.
        episode.Update();
        // Until the first episode is open, no time-episode level unlocks even with the wait over.
        Assert.Empty(episode.UnlockedLevels);

        OpenFirstEpisode();
        // A second update in a row still unlocks only the first level.
        episode.Update();
        episode.Update();
        Assert.True(episode.Levels[0].IsUnlocked);
        Assert.False(episode.Levels[1].IsUnlocked);

        // Completing the first level starts the wait: with a 30-minute setting the next unlock
        // lies 29 to 30 minutes ahead.
        Finish(episode.Levels[0], true, Likes(episode.Levels[0]).bronzeLikeScore);
        episode.Update();
        Assert.False(episode.Levels[1].IsUnlocked);
        Assert.InRange((episode.NextLevelUnlockTime - DateTime.UtcNow).TotalMinutes, minutes - 1, minutes);

        // The app starts again once that wait is over.
        PlayerPrefs.SetString(updatedKey, DateTime.UtcNow.AddMinutes(-minutes - 1).ToString(CultureInfo.InvariantCulture));
        // A new Player reads the backdated time again, so its first update finds the wait over and
        // unlocks the second level.
        TimeEpisode later = new Player().GameScenario.TimeEpisode;
        later.Update();
        Assert.True(later.Levels[1].IsUnlocked);
    }

    [Theory]
    [InlineData(1, -1, 0)]
    [InlineData(2, 0, 2)]
    public void LevelResult_RatingByScoreThresholds(int threshold, int offset, int rating)
    {
        Level level = OpenFirstEpisode().Episodes[0].Levels[0];
        LevelLikesInfo likes = Likes(level);
        // Case 1: one point under bronze gives rating 0; case 2: exactly the silver score gives
        // rating 2. Any other threshold picks gold.
        int score = (threshold == 1 ? likes.bronzeLikeScore : threshold == 2 ? likes.silverLikeScore : likes.goldLikeScore) + offset;
        Assert.Equal(rating, new LevelResult(level, true, score, new List<bool>(), new List<string>(), 0, false).Rating);
    }

    [Fact]
    public void GameProgress_SecondsRunDown_PlayOnGivesTenMore()
    {
        // Level_1_3 counts seconds; a play-on on a Steps level is played in PlayLevelTests.LossPath.
        LevelConfig config = User.Player.GameScenario.GetLevelById("Level_1_3").Config;
        // Level_1_3 counts seconds, so each NextStep takes one second off.
        GameProgress progress = new GameProgress(config.GetGameConfig(false), config.type);
        int steps = progress.Steps;
        // Using every step stops play; one more NextStep leaves Steps at 0, not below.
        for (int i = 0; i < steps; i++)
        {
            Assert.True(progress.IsPlaying);
            progress.NextStep();
        }
        Assert.False(progress.IsPlaying);
        progress.NextStep();
        Assert.Equal(0, progress.Steps);

        // A play-on from zero gives exactly 10 seconds and resumes play.
        progress.PlayOn();
        Assert.Equal(10, progress.Steps);
        Assert.True(progress.IsPlaying);
    }

    [Fact]
    public void GameProgress_TasksCompleteTheLevelAndEndPlay()
    {
        // Level_1_2: one task of balls of one colour.
        LevelGameConfig config = User.Player.GameScenario.GetLevelById("Level_1_2").Config.GetGameConfig(false);
        LevelTaskConfig task = config.tasks[0];
        GameProgress progress = new GameProgress(config, config.type);
        // Bare Ball components with only a colour set are enough for UpdateTasks.
        Ball match = new GameObject("match").AddComponent<Ball>();
        match.ballColor = task.ballColor;
        Ball other = new GameObject("other").AddComponent<Ball>();
        // Blue or red, whichever the task's colour is not, so this ball never counts.
        other.ballColor = task.ballColor == BallColor.Blue ? BallColor.Red : BallColor.Blue;

        // The score reaches bronze first; the off-colour ball and count minus one matches then
        // leave the task one short: not completed, still playing.
        progress.AddScore(config.levelLikes.bronzeLikeScore);
        progress.UpdateTasks(other);
        for (int i = 1; i < task.count; i++)
            progress.UpdateTasks(match);
        Assert.False(progress.IsCompleted);
        Assert.True(progress.IsPlaying);

        // The last match completes the level and ends play, yet IsFinished stays false, so
        // completion and the end of steps are separate states.
        progress.UpdateTasks(match);
        Assert.True(progress.IsCompleted);
        Assert.False(progress.IsPlaying);
        Assert.False(progress.IsFinished);
    }

    [Fact]
    public void GameProgress_RatingChangesOnTheScoreThatCrossesAThreshold()
    {
        LevelGameConfig config = User.Player.GameScenario.GetLevelById("Level_1_1").Config.GetGameConfig(false);
        GameProgress progress = new GameProgress(config, config.type);
        List<int> ratings = new List<int>();
        // The event passes the new rating; collecting the values shows which AddScore crossed a
        // threshold.
        progress.onRatingChanged += ratings.Add;

        progress.AddScore(config.levelLikes.bronzeLikeScore - 1);
        Assert.Empty(ratings);
        progress.AddScore(1);
        Assert.Equal(new[] { 1 }, ratings);
        // A full gold score on top jumps from 1 to 3 in one event, with no event for silver.
        progress.AddScore(config.levelLikes.goldLikeScore);
        Assert.Equal(new[] { 1, 3 }, ratings);
    }

    [Fact]
    public void Lives_UnlimitedHoursAddUp_AndSpendNothing()
    {
        Lives lives = User.Player.Inventory.Lives;
        // 2 hours then 1 hour add up to 3: the end time lies 180 minutes ahead, 179 allowing for
        // time passing.
        lives.MakeUnlimited(2);
        lives.MakeUnlimited(1);

        // While unlimited, SpendLife succeeds and the count stays at 10.
        Assert.True(lives.SpendLife());
        Assert.Equal(10, lives.AvailableLivesCount);
        Lives loaded = Lives.LoadFromPrefs();
        Assert.True(loaded.IsUnlimited);
        Assert.InRange((loaded.UnlimitedTo - RealDateTime.DateTime.UtcNow).TotalMinutes, 179, 180);
    }

    [Fact]
    public void Booster_SpendRefusedWhenShort_CountSaved()
    {
        ConsumableItem bombs = User.Player.Inventory.GetConsumableItem(BallType.Bomb.ToString());
        // Spending 3 of 2 is refused and changes nothing; spending 1 leaves 1, which a new Player
        // reads back after Host.Reset.
        bombs.Add(2);

        Assert.False(bombs.Spend(3));
        Assert.True(bombs.Spend(1));
        Host.Reset();
        Assert.Equal(1, new Player().Inventory.GetConsumableItem("Bomb").Count);
    }

    [Fact]
    public void Legacy_OldLevelKeysBecomeLevelDataAndFollowers()
    {
        // Old-format keys: a follower total of 40, a flag per level and its Attempts, Wins,
        // Highscores and Raiting entries.
        const string key = "User.Player.Levels.";
        PlayerPrefs.SetInt("User.Player.Inventory.Followers.Count", 40);
        PlayerPrefs.SetInt(key + "Level_1_1", 1);
        PlayerPrefs.SetInt(key + "Level_1_1.Attempts", 3);
        PlayerPrefs.SetInt(key + "Level_1_1.Wins", 1);
        PlayerPrefs.SetInt(key + "Level_1_1.Highscores", 60);
        PlayerPrefs.SetInt(key + "Level_1_1.Raiting", 2);
        PlayerPrefs.SetInt(key + "Level_1_2", 1);
        PlayerPrefs.SetInt(key + "Level_1_2.Attempts", 1);

        // Run twice: followers end at Level_1_1's silver reward for its old rating of 2, not at
        // the old 40 and not counted twice.
        Legacy.UpdatePlayerData(User.Player);
        Legacy.UpdatePlayerData(User.Player);

        int silver = Likes(User.Player.GameScenario.GetLevelById("Level_1_1")).silverLikeFollowers;
        Assert.Equal(silver, User.Player.Inventory.Followers.Count);
        Host.Reset();
        Level level = new Player().GameScenario.GetLevelById("Level_1_1");
        Assert.Equal(1, level.Data.Wins);
        Assert.Equal(3, level.Data.Attempts.Count);
        Assert.Equal(60, level.Data.Highscores);
        Assert.Equal(2, level.Data.Rating);
        // The old rating key is removed once migrated.
        Assert.False(PlayerPrefs.HasKey(key + "Level_1_1.Raiting"));
        Assert.Equal(silver, Followers.LoadFromPrefs().Count);
    }

    [Fact]
    public void CloudMerge_LevelDataKeepsBestOfBoth()
    {
        // Local has the higher score, cloud the higher rating and one more attempt; attempt "1" is
        // a win locally and a loss in the cloud.
        LevelData local = new LevelData("Level_1_1") { highscores = 100, rating = 1 };
        local.Attempts.Add("1", true);
        LevelData cloud = new LevelData("Level_1_1") { highscores = 50, rating = 3 };
        cloud.Attempts.Add("1", false);
        cloud.Attempts.Add("2", false);

        // Expected merge: highscore 100, rating 3, attempt "1" kept as a win and two attempts in
        // all; local itself keeps one attempt, and a null local returns the cloud object itself.
        LevelData merged = Utils.MergeLevelData(local, cloud);

        Assert.Equal(100, merged.Highscores);
        Assert.Equal(3, merged.Rating);
        Assert.True(merged.Attempts["1"]);
        Assert.Equal(2, merged.Attempts.Count);
        Assert.Single(local.Attempts);
        Assert.Same(cloud, Utils.MergeLevelData(null, cloud));
    }
}
