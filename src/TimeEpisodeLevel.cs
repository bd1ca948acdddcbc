/*
 * Serializable pair of a level config and an integer minutesForUnlock.
 */
using System;

[Serializable]
public class TimeEpisodeLevel
{
    public LevelConfig level;
    public int minutesForUnlock;
}
