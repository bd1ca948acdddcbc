/*
 * Stores the game's episodes and finds a level config by ID, returning the first match in episode
 * order or null. An editor action computes follower thresholds for each episode.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScenarioConfig : ScriptableObject
{
	public List<EpisodeConfig> episodes;
	public TimeEpisodeConfig timeEpisode;

	public LevelConfig GetMissionConfig (string id) {
		foreach (EpisodeConfig econfig in episodes) {
			int index = econfig.levels.FindIndex (delegate(LevelConfig mc) {
				return mc.ID == id;
			});
			if (index >= 0) {
				return econfig.levels [index];
			}
		}
		return null;
	}

	[ContextMenu("Calculate Followers Percent")]
	public void CalculateFollowers(){
		// This is the running sum of gold followers over all earlier episodes. For example, two
		// prior levels with 3 followers each give 6 before the next episode.
		int total = 0;
		foreach(var episode in episodes){
			// The division is skipped while the total is 0, so the first episode keeps its stored
			// percent.
			if(total > 0)
				episode.followersToUnlockPercent = (float)episode.followersToUnlock / (float)total;
			episode.previousFollowesMax = total;
			foreach(var level in episode.levels){
				total += level.defaultGameConfig.levelLikes.goldLikeFollowers;
			}
		}
	}
}
