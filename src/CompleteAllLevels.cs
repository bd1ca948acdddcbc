/*
 * Static helpers mark scenario levels as completed with their bronze-like score. Each helper skips
 * levels that are already completed or still locked. After each completion, the scenario is
 * refreshed with the player's follower count before the loop moves on.
 */
using System.Linq;
using UnityEngine;

public class CompleteAllLevels : MonoBehaviour {

    /// <summary>
    /// Walks every scenario level and completes each one that is unlocked and not yet completed
    /// when the loop reaches it.
    /// </summary>
    public static void CompleteEpisodeLevels()
    {
        foreach (var level in User.Player.GameScenario.ScenarioLevels)
        {
            if (!level.IsCompleted && level.IsUnlocked)
            {
                level.SetResult(true, level.Config.GetGameConfig(false).levelLikes.bronzeLikeScore, 3);
                User.Player.GameScenario.Update(User.Player.Inventory.Followers.Count);
            }
        }
    }

    /// <summary>
    /// Completes only the first unlocked, uncompleted level in scenario order, then stops.
    /// </summary>
    public static void CompleteLastLevel()
    {
        foreach (var level in User.Player.GameScenario.ScenarioLevels)
        {
            if (!level.IsCompleted && level.IsUnlocked)
            {
                level.SetResult(true, level.Config.GetGameConfig(false).levelLikes.bronzeLikeScore, 3);
                User.Player.GameScenario.Update(User.Player.Inventory.Followers.Count);
                break;
            }
        }
    }

    /// <summary>
    /// Same as CompleteLastLevel, but walks the time episode's levels.
    /// </summary>
    public static void CompleteLastTimeLevel()
    {
        foreach (var level in User.Player.GameScenario.TimeEpisode.Levels)
        {
            if (!level.IsCompleted && level.IsUnlocked)
            {
                level.SetResult(true, level.Config.GetGameConfig(false).levelLikes.bronzeLikeScore, 3);
                User.Player.GameScenario.Update(User.Player.Inventory.Followers.Count);
                break;
            }
        }
    }

    /// <summary>
    /// Instance entry point that forwards to the static CompleteLastLevel.
    /// </summary>
    public void CompleteLastEpisodeLevel()
    {
        CompleteLastLevel();
    }
}
