/*
 * Serialized settings of one episode: its id, its levels and the follower count needed to unlock
 * it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EpisodeConfig
{
    public int episodeID;
    public List<LevelConfig> levels;
    public int followersToUnlock;

    /// <summary>
    /// Filled by GameScenarioConfig.CalculateFollowers.
    /// </summary>
    public float followersToUnlockPercent;
    public int previousFollowesMax;
}
