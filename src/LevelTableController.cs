/*
 * Builds one flat column of buttons under the container, with each episode's button directly
 * followed by its levels' buttons, and keeps their labels and tappability in step with progress.
 * Init creates the buttons and labels them, UpdateValues refreshes them after progress changes,
 * and Terminate destroys them. Init must not run again before Terminate, because the dictionaries
 * reject a repeated episode or level. Taps go through SelectEpisode and SelectLevel, which raise
 * events only for available episodes and unlocked levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Episode and level map of the main menu: a button per episode, followed by a button per level
/// of that episode. The buttons are created on Init and destroyed on Terminate.
/// </summary>
public class LevelTableController : MonoBehaviour
{
    public Transform container;
    /// <summary>
    /// Button prefabs with a Text child for the label.
    /// </summary>
    public Button episodeButtonPrefab;
    public Button levelButtonPrefab;

    public event Action<Level> onLevelSelected;
    public event Action<Episode> onEpisodeSelected;

    GameScenario gameScenario;
    Dictionary<Episode, Button> episodeButtons = new Dictionary<Episode, Button>();
    Dictionary<Level, Button> levelButtons = new Dictionary<Level, Button>();

    public void Init(GameScenario gameScenario)
    {
        this.gameScenario = gameScenario;
        foreach (Episode episode in gameScenario.Episodes)
        {
            Button episodeButton = Instantiate(episodeButtonPrefab, container);
            episodeButton.name = "Episode_" + episode.Config.episodeID;
            // foreach gives each iteration its own variable, so each listener keeps its own
            // episode; the same holds for levels below.
            episodeButton.onClick.AddListener(() => SelectEpisode(episode));
            episodeButtons.Add(episode, episodeButton);
            foreach (Level level in episode.Levels)
            {
                Button levelButton = Instantiate(levelButtonPrefab, container);
                levelButton.name = "Level_" + level.ID;
                levelButton.onClick.AddListener(() => SelectLevel(level));
                levelButtons.Add(level, levelButton);
            }
        }
        UpdateValues();
    }

    public void UpdateValues()
    {
        foreach (var pair in episodeButtons)
        {
            Episode episode = pair.Key;
            string text = "Episode " + episode.Config.episodeID;
            // Example: an available episode with ID 2 that needs 10 followers, while the player
            // has 4, reads "Episode 2: 4/10 followers". Any other state gets just the plain name.
            if (episode.State == EpisodeState.Locked)
                text += " (locked)";
            else if (episode.State == EpisodeState.Available)
                text += string.Format(": {0}/{1} followers", User.Player.Inventory.Followers.Count, episode.Config.followersToUnlock);
            SetLabel(pair.Value, text);
            // Disabling the Button component keeps it visible but makes it ignore taps, so only an
            // available episode can be pressed.
            pair.Value.enabled = episode.State == EpisodeState.Available;
        }
        foreach (var pair in levelButtons)
        {
            Level level = pair.Key;
            string text = level.Config.Title;
            // A completed level shows its rating out of 3, such as " 2/3". An unlocked, unfinished
            // level shows only its title.
            if (level.IsCompleted)
                text += string.Format(" {0}/3", level.Data.Rating);
            else if (!level.IsUnlocked)
                text += " (locked)";
            SetLabel(pair.Value, text);
            // Locked levels stay visible but cannot be tapped.
            pair.Value.enabled = level.IsUnlocked;
        }
    }

    public void Terminate()
    {
        foreach (var button in episodeButtons.Values)
            Destroy(button.gameObject);
        foreach (var button in levelButtons.Values)
            Destroy(button.gameObject);
        // Cleared after destroying, so a later Init can add the same episodes and levels again.
        episodeButtons.Clear();
        levelButtons.Clear();
        // OnLevelBtn looks levels up in gameScenario, so it is only usable between Init and
        // Terminate.
        gameScenario = null;
    }

    /// <summary>
    /// Same as tapping the button "Level_&lt;levelId&gt;".
    /// </summary>
    public void OnLevelBtn(string levelId)
    {
        // When GetLevelById returns null, SelectLevel raises nothing.
        SelectLevel(gameScenario.GetLevelById(levelId));
    }

    void SelectLevel(Level level)
    {
        // Locked levels cannot be played.
        if (level != null && level.IsUnlocked && onLevelSelected != null)
            onLevelSelected(level);
    }

    void SelectEpisode(Episode episode)
    {
        // Only an episode waiting for followers opens the unlock dialog.
        if (episode.State == EpisodeState.Available && onEpisodeSelected != null)
            onEpisodeSelected(episode);
    }

    static void SetLabel(Button button, string text)
    {
        // Takes the first Text on the button or its children; a button without one keeps its
        // label.
        Text label = button.gameObject.GetComponentInChildren<Text>();
        if (label != null)
            label.text = text;
    }
}
