/*
 * Captures the outcome of one play session: level, win flag, score, task states, spent boosters,
 * play-on count and easy mode. The rating and follower award are derived from the level's game
 * config for that mode.
 */
using System.Collections.Generic;

public class LevelResult
{
    public LevelResult(Level level, 
                        bool isCompleted, 
                        int score, 
                        List<bool> tasksStates, 
                        List<string> activatedBoosters, 
                        int playOnCount, 
                        bool easyMode)
    {
        this.Level = level;
        // EasyMode is assigned before FollowersAward is computed, because the award line triggers
        // the lazy GameConfig lookup that depends on it.
        EasyMode = easyMode;
        IsCompleted = isCompleted;
        Score = score;
        TasksStates = tasksStates;
        ActivatedBoosters = activatedBoosters;
        PlayOnActivatedCount = playOnCount;
        // Only a completed run earns followers. The award compares this run's rating with the
        // rating already stored on the level's data.
        FollowersAward = IsCompleted ? GameConfig.levelLikes.GetFollowersAward(Rating, this.Level.Data.Rating) : 0;
    }

    public Level Level { get; private set; }
    public LevelGameConfig levelGameConfig;
    public LevelGameConfig GameConfig {

        get
        {
            if (levelGameConfig == null)
            {
                levelGameConfig = Level.Config.GetGameConfig(EasyMode);
            }
            return levelGameConfig;
        }
    }

    public bool IsCompleted { get; private set; }
    public bool EasyMode { get; private set; }
    public int Score { get; private set; }
    public int Rating
    {
        get
        {
            // Recomputed from Score on every read, using the same likes table as GameProgress.
            return GameConfig.levelLikes.GetRaiting(Score);
        }
    }
    public int FollowersAward { get; private set; }
    public List<bool> TasksStates { get; private set; }
    public List<string> ActivatedBoosters { get; private set; }
    public int PlayOnActivatedCount { get; private set; }

}
