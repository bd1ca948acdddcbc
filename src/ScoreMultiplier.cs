/*
 * Computes a score multiplier that grows each time enough matching balls are activated. A config
 * sets the color and/or type to match and the count needed per step. Game reads Current when a
 * combo starts and calls UpdateMultiplier for each activated ball.
 */
using UnityEngine;

public class ScoreMultiplier
{
    private int count;
    public MultiplierConfig Config { get; private set; }

    public ScoreMultiplier(MultiplierConfig config)
    {
        this.Config = config;
    }

    public bool IsActivated
    {
        get
        {
            // A config with neither check enabled, or with a non-positive step count, leaves the
            // multiplier fixed at 1 and progress at 0.
            return (Config.checkColor || Config.checkType) && Config.countForNextMultiplier > 0;
        }
    }

    public int Current
    {
        get
        {
            if (!IsActivated) return 1;
            // Integer division gives one extra step per full batch. With 5 per step, counts 0–4
            // give 1 and counts 5–9 give 2.
            return Mathf.FloorToInt((count + Config.countForNextMultiplier) / Config.countForNextMultiplier);
        }
    }

    public float FullProgress
    {
        get
        {
            if (!IsActivated) return 0;
            // Not reset per step, so it can exceed 1; with 5 per step, a count of 7 gives 1.4.
            return (float)count / Config.countForNextMultiplier;
        }
    }

    public void UpdateMultiplier(Ball ball)
    {
        if (!IsActivated) return;
        if (Config.checkColor)
        {
            if (ball.ballColor != Config.ballColor) return;
        }
        if (Config.checkType)
        {
            // When the configured type is StoneLight, any of the three stone types counts as a
            // match.
            if (Config.ballType == BallType.StoneLight)
            {
                if (ball.ballType != BallType.StoneLight && ball.ballType != BallType.StoneMedium && ball.ballType != BallType.StoneHard) return;
            }
            else if (ball.ballType != Config.ballType) return;
        }

        count++;
    }
}
