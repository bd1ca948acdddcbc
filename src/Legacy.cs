/*
 * One-time data migration: if an old PlayerPrefs key exists, it awards followers for every
 * completed unlocked level from its rating, then deletes the key so later launches skip this.
 */
using UnityEngine;

public class Legacy : MonoBehaviour 
{
	public static void UpdatePlayerData (Player player)
	{
		if (PlayerPrefs.HasKey ("User.Player.Inventory.Followers.Count")) {
			// Counting followers
			var followers = User.Player.Inventory.Followers;
			var player_levels = User.Player.GameScenario.UnlockedLevels;
			foreach (Level level in player_levels) {
				if (level.IsCompleted) {
					followers.Add(level.ID, level.Config.GetGameConfig(false).levelLikes.GetFollowersAward(level.Data.Rating));
				}
			}

			PlayerPrefs.DeleteKey("User.Player.Inventory.Followers.Count");
			PlayerPrefs.Save();
		}
	}
}
