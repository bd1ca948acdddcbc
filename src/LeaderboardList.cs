/*
 * Asset that groups Leaderboard assets into one serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardList : ScriptableObject
{
    public List<Leaderboard> leaderboards;
}
