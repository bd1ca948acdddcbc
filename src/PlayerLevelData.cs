/*
 * Saves a level's progress in PlayerPrefs as a MiniJSON string under "User.Player.Levels." plus
 * the ID. LoadFromPrefs returns null when the key is absent, which Level treats as locked. It also
 * turns the older layout of separate integer keys into the JSON form. The ID constructor,
 * UpdateData and SaveToPrefs each write immediately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RalmeNex.MiniJSON;

public class PlayerLevelData : LevelData
{
	#region Path
	static string GetPlayerPrefsKey (string id) {
		return "User.Player.Levels." + id;
	}
	#endregion



	#region Constructors
	public PlayerLevelData (string id) {
		this.ID = id;

		this.SaveToPrefs ();
	}

	public PlayerLevelData() : base() {

	}
	#endregion

	#region Saving
	public static PlayerLevelData LoadFromPrefs (string id) {
		if (!PlayerPrefs.HasKey (GetPlayerPrefsKey (id)))
			return null;
		// A stored int of 1 under the main key marks the older per-field layout.
		int isLegacy = PlayerPrefs.GetInt (GetPlayerPrefsKey (id), 0);
		if (isLegacy == 1) {
			Debug.Log("Legacy + " + id);
			int attempts = PlayerPrefs.GetInt(GetPlayerPrefsKey (id) + ".Attempts", 0);
			int wins = PlayerPrefs.GetInt(GetPlayerPrefsKey (id) + ".Wins", 0);
			var attemptsDict = new Dictionary<string, bool>();
			long now = DateTime.UtcNow.Ticks;
			// The old layout kept only counts, so each attempt gets a distinct tick key counting
			// down from now, and the first "wins" entries are completed. For example, 3 attempts
			// and 1 win give true, false, false.
			for (int i = 0; i < attempts; i++) {
				attemptsDict.Add((now - i).ToString(), i < wins);
			}
			var levelData = new PlayerLevelData () {
				ID = id,
				Highscores = PlayerPrefs.GetInt (GetPlayerPrefsKey (id) + ".Highscores", 0),
				Rating = PlayerPrefs.GetInt (GetPlayerPrefsKey (id) + ".Raiting", 0),
				Attempts = attemptsDict
			};

			PlayerPrefs.DeleteKey(GetPlayerPrefsKey (id) + ".Attempts");
			PlayerPrefs.DeleteKey(GetPlayerPrefsKey (id) + ".Wins");
			PlayerPrefs.DeleteKey(GetPlayerPrefsKey (id) + ".Highscores");
			PlayerPrefs.DeleteKey(GetPlayerPrefsKey (id) + ".Raiting");
			levelData.SaveToPrefs();
			PlayerPrefs.Save ();
			return levelData;
		} else {
			var jsonString = PlayerPrefs.GetString (GetPlayerPrefsKey (id));
			Dictionary<string, object> jsonObject = Json.Deserialize (jsonString) as Dictionary<string, object>;
			if (jsonObject == null)
				return null;
			var pLevelData = FromDict<PlayerLevelData> (jsonObject);
			Debug.Log(pLevelData);
			pLevelData.ID = id;
			return pLevelData;
		}

	}

	public void UpdateData (LevelData data) {
		this.Highscores = data.Highscores;
		this.Rating = data.Rating;
		// This shares the same Attempts dictionary instance rather than copying it.
		this.Attempts = data.Attempts;
		SaveToPrefs ();
	}

	public void SaveToPrefs () {
		var json = Json.Serialize(ToDict());
		PlayerPrefs.SetString (GetPlayerPrefsKey (ID), json);
		PlayerPrefs.Save ();
	}
	#endregion
}
