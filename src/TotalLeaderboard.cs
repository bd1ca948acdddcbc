/// <summary>
/// Scores a player by the scenario's TotalLikes for leaderboard reporting.
/// </summary>
public class TotalLeaderboard : Leaderboard
{
	public override int GetHighscore (Player player)
	{
		return player.GameScenario.TotalLikes;
	}
}
