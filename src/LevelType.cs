/// <summary>
/// Whether a level's limit is counted in steps or in seconds.
/// </summary>
public enum LevelType
{
    Steps,
    Seconds
}
