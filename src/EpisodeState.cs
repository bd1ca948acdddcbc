/// <summary>
/// Possible states of an episode, listed from Locked to Completed.
/// </summary>
public enum EpisodeState
{
    Locked,
    Available,
    Opened,
    Unlocked,
    Completed
}
