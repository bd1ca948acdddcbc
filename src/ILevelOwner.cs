/// <summary>
/// Receives the state changes of its levels (Episode, TimeEpisode).
/// </summary>
public interface ILevelOwner
{
    void NotifyLevelUnlocked(Level level);
    void NotifyLevelCompleted(Level level);
}
