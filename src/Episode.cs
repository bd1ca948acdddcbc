/*
 * Tracks one episode's progress from locked through available, opened and unlocked to completed,
 * building one Level per configured level and passing level and episode events up to its
 * GameScenario owner. Completion and unlocking are recomputed from the levels on every read.
 * Availability and opening are stored flags, set by SetAvailable, TryOpen and ForceOpen. The
 * expected order is SetAvailable, then TryOpen with enough followers, then Unlock to open the
 * first level, with Update unlocking later levels as earlier ones are completed.
 */
using System.Collections.Generic;

public class Episode : ILevelOwner
{

    private Episode() { }

    public Episode(EpisodeConfig config, GameScenario scenario)
    {
        Owner = scenario;
        Config = config;
        Levels = new List<Level>();
        foreach (var levelConfig in Config.levels)
        {
            Level level = new Level(levelConfig, this);
            Levels.Add(level);
        }
    }

    public GameScenario Owner { get; private set; }
    public EpisodeConfig Config { get; private set; }
    public List<Level> Levels { get; private set; }

    /// <summary>
    /// The checks run from the most advanced state down, and the first that holds wins. An episode
    /// whose levels are all completed reports Completed even if neither stored flag is set, and one
    /// with no levels counts as completed.
    /// </summary>
    public EpisodeState State
    {
        get
        {
            if (IsCompleted)
            {
                return EpisodeState.Completed;
            }
            else if (IsUnlocked)
            {
                return EpisodeState.Unlocked;
            }
            else if (IsOpened)
            {
                return EpisodeState.Opened;
            }
            else if (IsAvailable)
            {
                return EpisodeState.Available;
            }
            return EpisodeState.Locked;
        }
    }

    public bool IsAvailable { get; private set; }
    public bool IsOpened { get; private set; }

    public bool IsUnlocked
    {
        get
        {
            foreach (var level in Levels)
            {
                if (level.IsUnlocked)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsCompleted
    {
        get
        {
            foreach (var level in Levels)
            {
                if (!level.IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void NotifyLevelCompleted(Level l)
    {
        Owner.NotifyScenarioLevelCompleted(l);
        // The scenario hears about every level completion, but the episode change is raised only
        // when all levels are completed and this level's data also reports completion.
        if (IsCompleted && l.Data.WasCompleted)
        {
            Owner.NotifyEpisodeChanged(this);
        }
    }

    public void NotifyLevelUnlocked(Level l)
    {
        Owner.NotifyScenarioLevelUnlocked(l);
    }

    public void Update()
    {
        if (IsUnlocked)
        {
            bool lastCompleted = false;
            // Walks from the last level down to index 1, and lastCompleted latches once true. With
            // four levels and only index 1 completed: i=3 checks index 2 and does nothing, i=2
            // finds index 1 completed and unlocks index 2, and i=1 stays latched and unlocks index
            // 1. Index 0 is never touched here; Unlock opens it.
            for (int i = Levels.Count - 1; i > 0; i--)
            {
                lastCompleted = lastCompleted || Levels[i - 1].IsCompleted;
                if (lastCompleted)
                {
                    Levels[i].Unlock();
                }
            }
        }
    }

    public bool TryOpen(int followersCount)
    {
        // Opening needs exactly the Available state. The return value is IsOpened, so an episode
        // that was already opened still returns true without a second notification.
        if (State == EpisodeState.Available && followersCount >= Config.followersToUnlock)
        {
            IsOpened = true;
            Owner.NotifyEpisodeChanged(this);
        }
        return IsOpened;
    }

    public void Unlock()
    {
        // Only the first level is unlocked here. After that IsUnlocked is true, so repeated calls
        // do nothing.
        if (IsOpened && !IsUnlocked)
        {
            Levels[0].Unlock();
            Owner.NotifyEpisodeChanged(this);
        }
    }

    public void ForceOpen()
    {
        // Sets the flag directly, with no state check and no change notification.
        IsOpened = true;
    }

    public void SetAvailable()
    {
        if (State == EpisodeState.Locked)
        {
            IsAvailable = true;
            Owner.NotifyEpisodeChanged(this);
        }
    }
}
