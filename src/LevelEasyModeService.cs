/// <summary>
/// An uncompleted level switches to easy mode after three or more recorded attempts.
/// </summary>
public class LevelEasyModeService
{
	const int FAILS_FOR_EASY_MODE_COUNT = 3;
	public static bool LevelEasyMode(Level level)
	{
        if (level.IsCompleted)
        {
            return false;
        }
		return level.Data.Attempts.Count >= FAILS_FOR_EASY_MODE_COUNT;
	}
}
