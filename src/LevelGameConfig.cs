/*
 * Serializable gameplay settings for one level, plus runtime queries over them. The queries give
 * the reward ball for a combo, the special balls released by a score gain, a weighted random spawn
 * color, and the distinct ball types a level can use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelGameConfig
{
    public LevelType type;
    public int stepsCount;
    public LevelLikesInfo levelLikes;

    public List<PrewarmBall> prewarmBalls;
    public List<Vector3> prewarmBallsPositions;

    public BallType defaultBallType;
    public BallType stepsBonusBallType;
    public List<BallType> availableBoosters;

    public int ballsInCup = 70;

    public bool randomizePrewarmBalls = true;

    public List<ComboReward> comboRewards;
    public List<SpawnBallColor> spawnBallColors;

    public MultiplierConfig scoreMultiplier;

    public List<SpecialBall> specialBalls;

	public List<LevelTaskConfig> tasks;

    public bool GetRewardBallType(int activatedBalls, out BallType balltype)
    {
        // With no reward reached, the method returns false and BallType.Default.
        balltype = BallType.Default;

        bool isReward = false;
        int maxBallsInCombo = 0;
        foreach (var reward in comboRewards)
        {
            // A qualifying reward replaces the earlier pick, so the last one in list order wins.
            // Once a reward whose threshold equals activatedBalls is taken, the rest are ignored.
            // For example, rewards 5→A and 8→B give B for 9 balls and A for 5.
            if (maxBallsInCombo < activatedBalls && activatedBalls >= reward.ballsInCombo)
            {
                maxBallsInCombo = reward.ballsInCombo;
                balltype = reward.ballType;
                isReward = true;
            }
        }

        return isReward;
    }

    public List<SpecialBall> GetSpecialBalls(int score, int lastScore)
    {
        List<SpecialBall> specialBalls = new List<SpecialBall>();
        foreach (var ball in this.specialBalls)
        {
            // Spreads count balls evenly from minScore to maxScore. For example, 100..500 with
            // count 5 gives step 100, so lastScore 250 yields 2 and score 420 yields 4, and 2
            // balls are added.
            int step = ball.count;
            if (ball.count > 1)
                step = Mathf.CeilToInt((float)(ball.maxScore - ball.minScore) / (ball.count - 1));
            int lowerCount = Mathf.CeilToInt((float)Mathf.Clamp(lastScore - ball.minScore, 0, Int32.MaxValue) / step);
            lowerCount = Mathf.Clamp(lowerCount, 0, lowerCount);
            int upperCount = Mathf.CeilToInt((float)Mathf.Clamp(score - ball.minScore, 0, Int32.MaxValue) / step);
            upperCount = Mathf.Clamp(upperCount, 0, ball.count);
            // The upper count is capped at count. Once lastScore is past the last release, the
            // difference is zero or negative and nothing is added.
            for (int j = 0; j < upperCount - lowerCount; j++)
            {
                specialBalls.Add(ball);
            }
        }
        return specialBalls;
    }

    public BallColor RandomColor
    {
        get
        {
            var colors = spawnBallColors;
            int total = 0;
            foreach (var color in colors)
            {
                total += color.weight;
            }
            // Picks a weighted color by subtracting weights until rnd falls inside one. With
            // weights 3 and 1, rnd 0 to 2 picks the first and 3 picks the second. An empty list or
            // all-zero weights fall through to Brown.
            int rnd = UnityEngine.Random.Range(0, total);
            foreach (var color in colors)
            {
                if (rnd - color.weight >= 0)
                    rnd -= color.weight;
                else
                    return color.color;
            }
            return BallColor.Brown;
        }
    }
    public List<BallType> GetBallTypesInLevel()
    {
        // Keeps the first-seen order without duplicates, drawn from the same sources
        // IsBallTypeAvailableInLevel checks. The steps bonus and default types are always present.
        var ballTypes = new List<BallType>();

        // Учитываем возможные ballTypes в ComboRewards
        foreach (var reward in comboRewards)
        {
            if (!ballTypes.Contains(reward.ballType))
                ballTypes.Add(reward.ballType);
        }

		// Учитываем возможные ballTypes в Tasks
		foreach (var task in tasks)
		{
			if (task.checkType)
			{
				if (!ballTypes.Contains(task.ballType))
					ballTypes.Add(task.ballType);
			}
		}

        // Учитываем возможные ballTypes в Prewarm Balls
        foreach (var prewarmBall in prewarmBalls)
        {
            if (!ballTypes.Contains(prewarmBall.ballType))
                ballTypes.Add(prewarmBall.ballType);
        }

        // Учитываем возможные ballTypes в Boosters
        foreach (var type in availableBoosters)
        {
            if (!ballTypes.Contains(type))
                ballTypes.Add(type);
        }

        // Учитываем возможные ballTypes в Specials Balls
        foreach (var config in specialBalls)
        {
            if (!ballTypes.Contains(config.ballType))
                ballTypes.Add(config.ballType);
        }

        // Учитываем stepsBonusBallType
        if (!ballTypes.Contains(stepsBonusBallType))
            ballTypes.Add(stepsBonusBallType);

        // Учитываем defaultBallType
        if (!ballTypes.Contains(defaultBallType))
            ballTypes.Add(defaultBallType);
        return ballTypes;
    }
}


// This class represents ballType and Color to spawn in the beggining of the level
[Serializable]
public class PrewarmBall
{
    public BallType ballType;
    /// <summary>
    /// Of the two constructors, only the three-argument one sets this to true.
    /// </summary>
    public bool customPositionOffset;
    [Range(-2f, 2f)]
    public float positionOffset;
    public BallColor color = BallColor.AnyColor;

    public PrewarmBall(BallType ballType, BallColor color)
    {
        this.ballType = ballType;
        this.color = color;
    }

    public PrewarmBall(BallType ballType, BallColor color, float positionOffset)
    {
        this.ballType = ballType;
        this.color = color;
        this.customPositionOffset = true;
        this.positionOffset = positionOffset;
    }
}

[Serializable]
public class MultiplierConfig
{
    public bool checkColor;
    public BallColor ballColor;
    public bool checkType;
    public BallType ballType;
    public int countForNextMultiplier = 10;
}
