/*
 * Wraps Google Play Games Services behind a lazily created singleton. It signs the local user in
 * and opens the platform's leaderboard and achievement screens. It also reports a player's scores
 * to every leaderboard listed in a Resources asset, and each leaderboard computes its own score
 * from the player.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class GameService
{
	public const string leaderboardListAssetName = "Leaderboards";

	public Action<GameService> onAuthenticated;

	private static GameService instance;
	private LeaderboardList leaderboardList;
	/// <summary>
	/// Loaded from Resources on first use and cached; if the asset is missing the load yields null,
	/// and the next access tries again.
	/// </summary>
	private LeaderboardList LeaderboardList {
		get {
			if (leaderboardList == null) {
				leaderboardList = Resources.Load<LeaderboardList>(leaderboardListAssetName);
			}
			return leaderboardList;
		}
	}

	/// <summary>
	/// Returns an instance of GameService.
	/// </summary>
	/// <value>The instance.</value>
	public static GameService Instance
	{
		get 
		{
			if (instance == null) 
			{
				instance = new GameService();
			}
			return instance;
		}
	}

	public bool IsAuthenticated {
		get {
			return PlayGamesPlatform.Instance.localUser.authenticated;
		}
	}
	
	public void Authenticate()
	{
		// The result is only logged; callers can check IsAuthenticated afterwards.
		PlayGamesPlatform.Instance.localUser.Authenticate(success => {
			Debug.Log("GPGS Authenticated: " + success);
		});
	}
	
	public void ReportLeaderboards(Player player)
	{
		// Without a signed-in user nothing is reported and no error is raised; otherwise one
		// request goes out per leaderboard, each with its own logged result.
		if (IsAuthenticated) {
			foreach (Leaderboard leaderboard in LeaderboardList.leaderboards) {
				PlayGamesPlatform.Instance.ReportScore(leaderboard.GetHighscore(player), leaderboard.gpgsID, success => {
					Debug.Log("GPGS ReportLeaderboards: " + success);
				});
			}
		}
	}
	
	public void OpenLeaderboards()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	public void OpenAchievements()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
}
