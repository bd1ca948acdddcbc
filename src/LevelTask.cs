using UnityEngine;

/// <summary>
/// Counts the activated balls that match the task's type and/or colour up to the target count.
/// </summary>
public class LevelTask
{
    private int count;

    public LevelTask(LevelTaskConfig config)
    {
        Config = config;
    }

    public LevelTaskConfig Config { get; private set; }

    public bool IsCompleted
    {
        get { return count >= Config.count; }
    }

    /// <summary>
    /// 0..1; a task with no target counts as done.
    /// </summary>
    public float Progress
    {
        get
        {
            if (Config.count <= 0)
                return 1f;
            return Mathf.Clamp01((float)count / Config.count);
        }
    }

    public int CountLeft
    {
        get { return Mathf.Max(Config.count - count, 0); }
    }

    public void UpdateTask(Ball ball)
    {
        if (IsCompleted) return;
        if (Config.checkColor)
        {
            if (ball.ballColor != Config.ballColor) return;
        }
        if (Config.checkType)
        {
            // A StoneLight task counts all three stone types, as the score multiplier does.
            if (Config.ballType == BallType.StoneLight)
            {
                if (ball.ballType != BallType.StoneLight && ball.ballType != BallType.StoneMedium && ball.ballType != BallType.StoneHard) return;
            }
            else if (ball.ballType != Config.ballType) return;
        }

        count++;
    }
}
