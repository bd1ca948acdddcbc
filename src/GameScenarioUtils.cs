/*
 * Answers whether ball types and colors appear in one level or in any level the scenario has
 * unlocked. IsBallTypeAvailableInLevel is the base check, and the other type queries loop over
 * gameScenario.UnlockedLevels calling it. The color query reads prewarm balls, spawn colors and
 * color-checked tasks directly. Unless a config is passed in, levels are read through
 * GetGameConfig(false), the non-easy config.
 */
using System.Collections.Generic;


public class GameScenarioUtils
{

	/// <summary>
	/// Returns true when the level uses at least one ball type that no unlocked level uses. If the
	/// level is itself unlocked, its own types count as available.
	/// </summary>
	public static bool IsLevelHasAnyNewBallType(Level level, GameScenario gameScenario)
	{
		List<BallType> ballTypes = level.Config.GetGameConfig(false).GetBallTypesInLevel();
		foreach (var ballType in ballTypes)
		{
			if (!IsBallTypeAvailable(ballType, gameScenario))
				return true;
		}
		return false;
	}

	public static bool IsBallTypeAvailableAndNewForLevel(BallType ballType, Level level, GameScenario gameScenario)
	{
		bool ballTypeForLevel = IsBallTypeAvailableInLevel(ballType, level, gameScenario);
		if ( ballTypeForLevel )
		{
			// The type is new only if no other unlocked level uses it. The level itself is skipped
			// so that it does not rule out its own types.
			foreach(var gsLevel in gameScenario.UnlockedLevels)
			{
				if ( gsLevel != level && IsBallTypeAvailableInLevel(ballType, gsLevel, gameScenario))
					return false;
			}
		}
		return ballTypeForLevel;
	}
	
	public static bool IsBallTypeAvailable(BallType ballType, GameScenario gameScenario)
	{
		foreach(var level in gameScenario.UnlockedLevels)
		{
			if (IsBallTypeAvailableInLevel(ballType, level, gameScenario))
				return true;
		}
		return false;
	}

	public static bool IsBallColorAvailable(BallColor ballColor, GameScenario gameScenario)
	{
		foreach(var level in gameScenario.UnlockedLevels)
		{
			var config = level.Config.GetGameConfig(false);
			foreach (var prewarmBall in config.prewarmBalls)
			{
				if (prewarmBall.color == ballColor)
					return true;
			}
			foreach (var spawnColor in config.spawnBallColors)
			{
				if (spawnColor.color == ballColor)
					return true;
			}
			foreach (var task in config.tasks)
			{
				if (task.ballColor == ballColor && task.checkColor)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A type counts if it is a combo reward, a task type with checkType set, a prewarm ball, a
	/// booster, a special ball, the steps bonus type or the default type.
	/// </summary>
	public static bool IsBallTypeAvailableInLevel(BallType ballType, Level level, GameScenario gameScenario, LevelGameConfig levelGameConfig = null)
	{
		if (levelGameConfig == null)
			levelGameConfig = level.Config.GetGameConfig(false);
		foreach (var reward in levelGameConfig.comboRewards)
		{
			if (reward.ballType == ballType)
				return true;
		}
		foreach (var task in levelGameConfig.tasks)
		{
			if (task.ballType == ballType && task.checkType)
				return true;
		}
		foreach (var prewarmBall in levelGameConfig.prewarmBalls)
		{
			if (prewarmBall.ballType == ballType)
				return true;
		}
		foreach (var type in levelGameConfig.availableBoosters)
		{
			if (type == ballType)
				return true;
		}
		foreach (var specialBall in levelGameConfig.specialBalls)
		{
			if (specialBall.ballType == ballType)
				return true;
		}
		if (levelGameConfig.stepsBonusBallType == ballType)
			return true;
		if (levelGameConfig.defaultBallType == ballType)
			return true;
		return false;
	}
}
