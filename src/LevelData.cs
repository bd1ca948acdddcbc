/*
 * Holds a level's best score, rating and attempt history, and converts them to and from a plain
 * dictionary of strings, numbers and lists for JSON. Attempts maps a time key to whether that
 * attempt was completed. Wins, IsFirstTime and WasCompleted are recomputed from it on every read.
 */
using System;
using System.Collections.Generic;

public class LevelData
{
	#region Properties
	public string ID {
		get;
		protected set;
	}

	public int highscores = 0;
	public int Highscores {
		get {
			return highscores;
		}
		set {
			highscores = value;
		}
	}

	public int rating = 0;
	public int Rating {
		get {
			return rating;
		}
		set {
			rating = value;
		}
	}

	public Dictionary<string, bool> Attempts {
		get;
		protected set;
	}

	public int Wins {
		get {
			int wins = 0;
			foreach(bool value in Attempts.Values) if (value) wins ++;
			return wins;
		}
	}

	public bool IsFirstTime {
		get {
			return Attempts.Count == 0;
		}
	}

	public bool WasCompleted {
		get {
			foreach(bool value in Attempts.Values) if (value) return true;
			return false;
		}
	}
	#endregion


	#region Constructors
	public LevelData (string id)
	{
		this.ID = id;
		this.Attempts = new Dictionary<string, bool> ();
	}

	public LevelData() {
		this.Attempts = new Dictionary<string, bool> ();
	}

	public static LevelData FromDict (Dictionary<string, object> dict) {
		return FromDict<LevelData> (dict);
	}

	/// <summary>
	/// Returns null for a null dict. Missing keys keep their defaults, and attempt entries that are
	/// not dictionaries or lack "time" or "completed" are skipped.
	/// </summary>
	public static T FromDict<T> (Dictionary<string, object> dict) where T : LevelData, new() {
		if (dict == null) return null;

		T levelData = new T();

		// Set highscores, rating
		if (dict.ContainsKey ("highscores"))
			levelData.Highscores = Convert.ToInt32(dict ["highscores"]);
		if (dict.ContainsKey ("rating"))
			levelData.Rating = Convert.ToInt32(dict ["rating"]);

		// Get attempts
		List<object> attempts = new List<object> ();
		if (dict.ContainsKey ("attempts")) {
			List<object> list = dict ["attempts"] as List<object>;
			if (list != null) attempts = list;
		}

		// Parse attempts
		foreach (object obj in attempts) {
			Dictionary<string, object> attemptDict = obj as Dictionary<string, object>;
			if (attemptDict != null &&
				attemptDict.ContainsKey("time") &&
				attemptDict.ContainsKey("completed"))
			{
				// An attempt counts as completed only when its value converts to exactly 1. A
				// repeated time key makes Add throw.
				levelData.Attempts.Add (Convert.ToString(attemptDict["time"]), Convert.ToInt32(attemptDict["completed"]) == 1);
			}
		}

		return levelData;
	}

	public Dictionary<string, object> ToDict () {
		Dictionary<string, object> dict = new Dictionary<string, object> ();

		// Add highscores, rating
		dict.Add ("highscores", (long)Highscores);
		dict.Add ("rating", (long)Rating);

		// Add attempts
		List<object> array = new List<object>();
		foreach (string key in Attempts.Keys) {
			Dictionary<string, object> attemptDict = new Dictionary<string, object>();
			attemptDict.Add ("time", key);
			attemptDict.Add ("completed", (Attempts[key] ? 1 : 0));
			array.Add (attemptDict);
		}
		dict.Add ("attempts", array);

		return dict;
	}
	#endregion
}
