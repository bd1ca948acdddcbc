using UnityEngine;

/// <summary>
/// A Google Play Games leaderboard and how the player's score for it is counted.
/// </summary>
public abstract class Leaderboard : ScriptableObject
{
    public string gpgsID;

    public abstract int GetHighscore(Player player);
}
