/// <summary>
/// Scores a player by summing highscores of completed levels in the episode at episodeId.
/// </summary>
public class EpisodeLeaderboard : Leaderboard
{
	public int episodeId;
	
	public override int GetHighscore (Player player)
	{
		int score = 0;
		
		foreach (Level level in player.GameScenario.Episodes[episodeId].Levels) {
			if (level.IsCompleted) {
				score += level.Data.Highscores;
			}
		}
		
		return score;
	}
}
