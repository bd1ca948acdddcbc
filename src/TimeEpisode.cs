/*
 * Time-gated level sequence: levels open one by one, each after its configured number of minutes
 * has passed since the last first-time completion in the episode. Its state is the level list
 * built from config plus a saved timestamp. Update unlocks the next level when due, while
 * IsAnyAvailableLevels and NextLevelUnlockTime answer the same question without unlocking
 * anything. Levels for which GameScenarioUtils.IsLevelHasAnyNewBallType reports true are held
 * back.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TimeEpisodeConfig 
{
	public List<TimeEpisodeLevel> levels;

	public int GetMinutesToUnlockLevel(string levelID)
	{
		foreach (TimeEpisodeLevel l in levels) 
		{
			if(l.level.ID == levelID)
			{
				return l.minutesForUnlock;
			}
		}
		// Levels absent from the config get int.MaxValue minutes, so time never unlocks them.
		return int.MaxValue;
	}
}

public class TimeEpisode : ILevelOwner
{
	private DateTime updatedTime;

	private TimeEpisode() { }

	public static TimeEpisode LoadFromPrefs(TimeEpisodeConfig config, GameScenario scenario)
	{
		TimeEpisode episode = new TimeEpisode();
		episode.Owner = scenario;
		episode.Config = config;
		// A missing timestamp defaults to now and is saved at once by the setter, which starts the
		// clock on first load.
		episode.UpdatedTime = DateTime.Parse(PlayerPrefs.GetString("User.Player.TimeEpisodeUpdated.Time",DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		List<Level> levels = new List<Level>();
		foreach(TimeEpisodeLevel l in config.levels)
		{
			Level level = new Level(l.level, episode);
			levels.Add(level);
		}
		episode.Levels = levels;
		return episode;
	}

	public GameScenario Owner {
		get;
		private set;
	}

	public TimeEpisodeConfig Config {
		get;
		private set;
	}

	public List<Level> Levels {
		get;
		private set;
	}

	public List<Level> UnlockedLevels {
		get {
			List<Level> levels = new List<Level>();
			foreach(Level l in Levels)
			{
				if(l.IsUnlocked)
				{
					levels.Add(l);
				}
			}
			return levels;
		}
	}

	private Level CurrentLevel {
		get {
			// Scans backwards and returns the last unlocked level, or null when none is unlocked.
			for(int i = Levels.Count -1 ;i >= 0;i--)
			{
				if(Levels[i].IsUnlocked)
				{
					return Levels [i];
				}
			}
			return null;
		}
	}

	public bool IsAnyAvailableLevels {
		get {
			bool previousCompleted = true;
			foreach(Level l in Levels)
			{
				// An earlier level that is not completed ends the search, so nothing beyond it
				// counts.
				if(!previousCompleted)
				{
					return false;
				}

				if(!l.IsUnlocked)
				{
					// For example, 31 minutes since UpdatedTime against a 30-minute requirement
					// gives true, while exactly 30 does not, because the comparison is strict.
					if(DateTime.UtcNow.Subtract(UpdatedTime).TotalMinutes > Config.GetMinutesToUnlockLevel(l.ID) &&
						!GameScenarioUtils.IsLevelHasAnyNewBallType(l, Owner))
					{
						return true;
					}
				}

				previousCompleted = l.IsCompleted;
			}
			return false;
		}
	}

	public DateTime NextLevelUnlockTime {
		get {
			bool previousCompleted = true;
			foreach(Level l in Levels)
			{
				if(!previousCompleted)
				{
					// Returns now when an earlier level is incomplete or no locked level
					// qualifies, so LevelsNotificationsManager's strict future check schedules
					// nothing.
					return DateTime.UtcNow;
				}

				if(!l.IsUnlocked)
				{
					if(!GameScenarioUtils.IsLevelHasAnyNewBallType(l, Owner))
					{
						// For example, UpdatedTime 12:00 with 45 minutes required gives 12:45.
						return UpdatedTime.AddMinutes(Config.GetMinutesToUnlockLevel(l.ID));
					}
				}

				previousCompleted = l.IsCompleted;
			}
			return DateTime.UtcNow;
		}
	}

	public DateTime UpdatedTime 
	{
		get 
		{
			return updatedTime;
		}
		private set 
		{
			updatedTime = value;
			PlayerPrefs.SetString("User.Player.TimeEpisodeUpdated.Time",updatedTime.ToString(CultureInfo.InvariantCulture));
		}
	}

	public void NotifyLevelCompleted(Level l)
	{
		// Only the first win of a level restarts the clock; replays leave UpdatedTime unchanged.
		if(l.Data.Wins == 1)
		{
			UpdatedTime = DateTime.UtcNow;
		}
	}

	public void NotifyLevelUnlocked(Level l)
	{
		Owner.NotifyTimeLevelUnlocked(l);
	}

	public void Update()
	{
		bool previousCompleted = true;
		//Find current level
		foreach(Level l in Levels)
		{
			if(!previousCompleted)
			{
				Debug.Log("All availables levels are completed");
				return;
			}
			// Only the first locked level in order is examined, and the method returns after it
			// whether or not it unlocked, so at most one level unlocks per call.
			if(!l.IsUnlocked)
			{
				if(DateTime.UtcNow.Subtract(UpdatedTime).TotalMinutes > Config.GetMinutesToUnlockLevel(l.ID))
				{
					if(!GameScenarioUtils.IsLevelHasAnyNewBallType(l, Owner))
					{
						l.Unlock();
					}
					else
					{
						Debug.Log(l.ID + "is available by Time, but has any ball type which not available!");
					}
				}
				else
				{
					Debug.Log(l.ID + "is not available by Time");
				}

				return;
			}

			previousCompleted = l.IsCompleted;
		}
	}
}
