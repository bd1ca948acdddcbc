/*
 * Holds score thresholds and follower rewards for bronze, silver and gold ratings (0 to 3).
 * Helpers give the next target, the rating, fractional progress, and the followers gained on an
 * improvement.
 */
using System;
using UnityEngine;

/// <summary>
/// Levels highscore values.
/// </summary>
[Serializable]
public class LevelLikesInfo
{
	public int bronzeLikeScore = 100;
	public int bronzeLikeFollowers = 1;
	public int silverLikeScore = 200;
	public int silverLikeFollowers = 2;
	public int goldLikeScore = 300;
	public int goldLikeFollowers = 3;

	/// <summary>
	/// The target moves on only strictly above a threshold, so a highscore of exactly 200 still
	/// targets silver's 200. Above gold, the target is the highscore itself.
	/// </summary>
	public int GetTarget (int highscore) {
		if (highscore > goldLikeScore)
			return highscore;
		if (highscore > silverLikeScore)
			return goldLikeScore;
		if (highscore > bronzeLikeScore)
			return silverLikeScore;
		return bronzeLikeScore;
	}

	public float GetRaitingProgress(int highscore)
	{
		var rating = GetRaiting(highscore);
		switch (rating)
		{
            case 0: return Mathf.Clamp01((float)highscore / (float)bronzeLikeScore);
            // With 100/200/300, a highscore of 150 gives rating 1 and progress 1 + 50/100 = 1.5.
            case 1: return 1f + Mathf.Clamp01((float)(highscore - bronzeLikeScore) / (silverLikeScore - bronzeLikeScore));
            case 2: return 2f + Mathf.Clamp01((float)(highscore - silverLikeScore) / (goldLikeScore - silverLikeScore));
            default: return 3f;
        }
	}

	public int GetRaiting(int highscore)
	{
		if (highscore < bronzeLikeScore)
			return 0;
		if (highscore >= bronzeLikeScore && highscore < silverLikeScore)
			return 1;
		if (highscore >= silverLikeScore && highscore < goldLikeScore)
			return 2;
		return 3;
	}

	/// <summary>
	/// Returns only the gain and never a negative value. With the defaults, silver after bronze
	/// gives 2 - 1 = 1 follower.
	/// </summary>
	public int GetFollowersAward(int rating, int prevRating = 0)
	{
		int prevPoints = GetFollowersByRating(prevRating);
		int points = GetFollowersByRating(rating);
		return Mathf.Clamp (points - prevPoints, 0, int.MaxValue);
	}

	private int GetFollowersByRating(int rating)
	{
		return 
		rating == 3 ? goldLikeFollowers :
		rating == 2 ? silverLikeFollowers :
		rating == 1 ? bronzeLikeFollowers : 
		0;
	}
}
