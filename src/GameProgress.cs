/*
 * Holds the score, remaining steps (taps or seconds, depending on the level type) and task list
 * for one play session. Rating, completion and overall progress are recomputed from these on each
 * read. Game feeds it through AddScore, UpdateTasks and NextStep, and listeners hear about score,
 * rating and step changes through its events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameProgress
{
    public event Action onStepChanged;

    public event Action<GameProgress, int> onScoreChanged;
    public event Action<int> onRatingChanged;

    public int Score { get; private set; }

    public int Steps { get; private set; }

    public float RatingProgress
    {
        get
        {
            return GameConfig.levelLikes.GetRaitingProgress(Score);
        }
    }

    public float LevelProgress
    {
        get
        {
            // The rating counts as one share alongside each task. With a rating progress of 0.3
            // and two tasks at 1.0 and 0.5, the result is (0.3 + 1.0 + 0.5) / 3 = 0.6.
            int shareCount = Tasks.Count + 1;
            float progress = RatingProgress;
            foreach (LevelTask task in Tasks)
            {
                progress += task.Progress;
            }

            return progress / shareCount;
        }
    }

    public List<LevelTask> Tasks { get; private set; }

    public LevelGameConfig GameConfig { get; private set; }

    public LevelType LevelType { get; private set; }

    private int lastRating;

    public GameProgress(LevelGameConfig config, LevelType levelType)
    {
        GameConfig = config;
        LevelType = levelType;
        Tasks = new List<LevelTask>();
        foreach (var taskConfig in GameConfig.tasks)
        {
            Tasks.Add(new LevelTask(taskConfig));
        }
        Steps = GameConfig.stepsCount;
    }

    public int RatingIndex
    {
        get
        {
            return GameConfig.levelLikes.GetRaiting(Score);
        }
    }

    public bool AllTasksIsCompleted
    {
        get
        {
            foreach (LevelTask task in Tasks)
            {
                if (!task.IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool IsPlaying
    {
        get
        {
            // Without tasks, only running out of steps ends play, even after a rating is reached.
            // With tasks, reaching completion also ends it.
            return Tasks.Count == 0 ? !IsFinished : !(IsCompleted || IsFinished);
        }
    }

    public bool IsCompleted
    {
        get
        {
            // Completion needs at least rating index 1 plus every task done. With no tasks, the
            // task check passes on its own.
            return RatingIndex > 0 && AllTasksIsCompleted;
        }
    }

    public bool IsFinished
    {
        get
        {
            return Steps <= 0;
        }
    }

    public void AddScore(int value)
    {
        Score += value;
        int currentRaingIndex = RatingIndex;
        // lastRating starts at 0, so the first time the score reaches a non-zero rating index, the
        // event fires.
        if (currentRaingIndex != lastRating)
        {
            if (onRatingChanged != null) onRatingChanged(currentRaingIndex);
            lastRating = currentRaingIndex;
        }

        if (onScoreChanged != null) onScoreChanged(this, Score);
    }

    public void UpdateTasks(Ball ball)
    {
        foreach (var task in Tasks)
        {
            task.UpdateTask(ball);
        }
    }

    public void NextStep()
    {
        // Stops at zero, so extra steps during the finish bonus chain never push the count
        // negative.
        if (Steps == 0) return;
        ChangeSteps(-1);
    }

    public void AddSteps(int count)
    {
        // Negative counts are clamped to 0, so this can only add steps.
        ChangeSteps(Mathf.Clamp(count, 0, int.MaxValue));
    }
    public int PlayOnActivatedCount { get; private set; }
    public void PlayOn()
    {
        PlayOnActivatedCount++;
        // A play-on grants 5 taps on Steps levels or 10 seconds on Seconds levels, and is counted
        // for the result.
        ChangeSteps(LevelType == LevelType.Steps ? 5 : 10);
    }

    private void ChangeSteps(int count)
    {
        Steps += count;
        if (onStepChanged != null) onStepChanged();
    }


}
