/*
 * Builds the scenario episodes from a GameScenarioConfig in config order, loads a separate time
 * episode from prefs, and answers level queries across both. Most level lists are rebuilt on each
 * access; only ScenarioLevels is cached after its first use. Update walks the episodes in order to
 * make them available and open them. The Notify methods pass episode and level changes to the two
 * subscriber delegates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GameScenario
{
	public Action<GameScenario, Episode> episodeStateUpdated;
	public Action<GameScenario, Episode, Level> levelStateUpdated;

	#region Public fields
	public List<Episode> Episodes { get; private set; }
	public TimeEpisode TimeEpisode { get; private set; }
	#endregion


	#region Public properties
	public int TotalLikes {
		get {
			int val = 0;
			// Only unlocked levels add their highscores, from both the scenario and the time
			// episode; locked levels add nothing.
			foreach (Level level in UnlockedScenarioLevels) {
				val += level.Data.Highscores;
			}
			foreach (Level level in TimeEpisode.UnlockedLevels) {
				val += level.Data.Highscores;
			}
			return val;
		}
	}
	public List<Level> Levels{
		get{
			List<Level> allLevels = new List<Level>();
			allLevels.AddRange (ScenarioLevels);
			allLevels.AddRange (TimeEpisode.Levels);
			return allLevels;
		}
	}
	public List<Level> ScenarioLevels {
		get {
			// Built once on first access and then reused, so it reflects the Episodes list as it
			// stood at that moment.
			if (scenarioLevels == null) {
				scenarioLevels = new List<Level> ();
				foreach (Episode episode in Episodes) {
					scenarioLevels.AddRange (episode.Levels);
				}
			}
			return scenarioLevels;
		}
	}

	public List<Level> UnlockedScenarioLevels {
		get {
			List<Level> unlockedLevels = new List<Level> ();
			foreach (Level level in ScenarioLevels) {
				if (level.IsUnlocked) {
					unlockedLevels.Add (level);
				}
			}
			return unlockedLevels;
		}
	}

	public List<Level> UnlockedLevels {
		get {
			List<Level> unlockedLevels = new List<Level> ();
			foreach (Level level in ScenarioLevels) {
				if (level.IsUnlocked) {
					unlockedLevels.Add (level);
				}
			}
			// Unlocked scenario levels come first in the result, followed by the time episode's
			// unlocked levels.
			unlockedLevels.AddRange (TimeEpisode.UnlockedLevels);
			return unlockedLevels;
		}
	}

	public Level ActualLevel {
		get {
			List<Level> levels = UnlockedScenarioLevels;
			// Needs at least one unlocked scenario level, because indexing an empty list throws.
			// On ties the earliest level wins: ratings 2, 1, 1 pick the second level.
			Level level = levels [0];
			foreach (Level l in levels) {
				if(l.Data.Rating < level.Data.Rating)
					level = l;
			}

			// A lowest rating of 3 means every unlocked level has rating 3, so one is picked at
			// random; the upper bound of Range is exclusive.
			if (level.Data.Rating == 3) {
				level = levels [UnityEngine.Random.Range (0, levels.Count)];
			}
			return level;
		}
	}

	public Level GetLevelById (string id) {
		// Searches scenario levels only, so a time level's ID returns null.
		return ScenarioLevels.Find (delegate(Level l) {
			return l.ID == id;
		});
	}

	public Episode GetEpisode (Level level) {
		foreach (Episode episode in Episodes) {
			if (episode.Levels.Contains (level)) {
				return episode;
			}
		}
		return null;
	}

	public Episode AvailableEpisode {
		get {
			foreach (Episode episode in Episodes) {
				if (episode.State == EpisodeState.Available) {
					return episode;
				}
			}
			return null;
		}
	}

	public Episode OpenedEpisode {
		get {
			foreach (Episode episode in Episodes) {
				if (episode.State == EpisodeState.Opened) {
					return episode;
				}
			}
			return null;
		}
	}

	public int CompletedScenarioLevelsCount {
		get {
			int count = 0;
			foreach (Level level in ScenarioLevels) {
				if (level.IsCompleted) {
					count++;
				}
			}
			return count;
		}
	}
	#endregion


	#region Constructors
	readonly GameScenarioConfig config;
	public GameScenario(GameScenarioConfig config, int followers)
	{
		this.config = config;

		Episodes = new List<Episode> ();
		foreach (var episodeConfig in this.config.episodes)
		{
			var episode = new Episode(episodeConfig, this);
			Episodes.Add(episode);
		}

		TimeEpisode = TimeEpisode.LoadFromPrefs (config.timeEpisode, this);
	}
	#endregion


	#region Updated
	internal void NotifyEpisodeChanged(Episode episode)
	{
		// Copying the delegate first means a subscriber removed between the check and the call
		// cannot cause a null invoke.
		Action<GameScenario, Episode> episodeUpdatedHandler = this.episodeStateUpdated;
		if (episodeUpdatedHandler != null)
			episodeUpdatedHandler(this, episode);
	}

	internal void NotifyScenarioLevelUnlocked(Level l)
	{
		UnityEngine.Debug.Log("level unlocked");

		// The episode argument is null when the level's Owner is not an Episode.
		Action<GameScenario, Episode, Level> handler = this.levelStateUpdated;
		if (handler != null)
			handler(this, l.Owner as Episode, l);
	}

	public void NotifyTimeLevelUnlocked(Level l){
		UnityEngine.Debug.Log("level unlocked");

		Action<GameScenario, Episode, Level> handler = this.levelStateUpdated;
		if (handler != null)
			handler(this, l.Owner as Episode, l);
	}

	internal void NotifyScenarioLevelCompleted(Level l)
	{
		UnityEngine.Debug.Log("level completed");

		Action<GameScenario, Episode, Level> handler = this.levelStateUpdated;
		if (handler != null)
			handler(this, l.Owner as Episode, l);
	}
	#endregion


	#region Unlocking
	List<Level> scenarioLevels;


	/// <summary>
	/// Updates available episodes and levels.
	/// </summary>
	/// <param name="followers">Followers.</param>
	public void Update(int followers)
	{
		// Episode 0 has no predecessor, so it is made available on every call; an empty Episodes
		// list throws here.
		Episodes[0].SetAvailable ();
		Episodes[0].TryOpen (followers);

		Episodes[0].Update ();

		for (int i = 1; i < Episodes.Count; i++) {
			// Episode i-1 was updated just before this check, so completing it in this pass makes
			// episode i available in the same call.
			if (Episodes[i-1].IsCompleted) {
				Episodes[i].SetAvailable ();
			}
			if (Episodes[i].IsAvailable) {
				Episodes[i].TryOpen (followers);
			}
			Episodes[i].Update ();
		}
	}
	#endregion
}
