/*
 * Pairs a level's config with the player's saved progress. Progress loads lazily from PlayerPrefs,
 * and a null result means the level is locked. Unlock creates and saves fresh data. SetResult
 * records an attempt, raises the best score and rating, saves, and notifies the owner on the first
 * completion.
 */
using System;
using UnityEngine;



public class Level
{
	#region Properties
	public ILevelOwner Owner { get; private set; }
	public LevelConfig Config { get; private set; }
	public string ID
	{
		get { return Config.ID; }
	}
	private PlayerLevelData data;
	public PlayerLevelData Data {
		get {
			if (data == null)
			{
				// A null load is not cached, so later reads retry the load until data exists.
				data = PlayerLevelData.LoadFromPrefs(ID);
			}
			return data;
		}
		private set {
			if (value != data)
			{
				data = value;
			}
		}
	}

	public bool IsUnlocked {
		get {
			return Data != null;
		}
	}
	public bool IsCompleted {
		get {
			return IsUnlocked && Data.WasCompleted;
		}
	}

	public int GetTargetScore(){
		// The failure count picks the easy or normal config, and the target steps up from the
		// current best score through LevelLikesInfo.GetTarget.
		return Config.GetGameConfig (LevelEasyModeService.LevelEasyMode(this)).levelLikes.GetTarget (Data.Highscores);
	}

	public int TargetRating {
		get {
			return Data.Rating + 1;
		}
	}
	#endregion


	#region Constructors
	private Level () {}
	
	public Level(LevelConfig config, ILevelOwner owner)
	{
		Config = config;
		Owner = owner;
	}
	#endregion

	#region Management
	public void Unlock () {
		if (!IsUnlocked) {
			Data = new PlayerLevelData (ID);
			Owner.NotifyLevelUnlocked (this);
		}
	}

	public void SetResult (bool completed, int score, int rating)
	{
		Debug.Log("Level Set result");

		bool wasCompleted = IsCompleted;

		Data.Attempts.Add (DateTime.UtcNow.Ticks.ToString (), completed);

		if (completed) {
			if (Data.Highscores < score){
				Data.Highscores = score;
			}
			if (Data.Rating < rating)
				Data.Rating = rating;
		}

		Data.SaveToPrefs ();

		if ((!wasCompleted)&&(IsCompleted))
			Owner.NotifyLevelCompleted (this);
	}

	public void ReplaceData (LevelData data) {
		if (Data == null)
			Data = new PlayerLevelData (ID);
		Data.UpdateData (data);
	}
	#endregion
}
