/*
 * List of time-episode levels. Setup creates one item per level and moves each new item to the
 * front, so the items appear in reverse level order. Setup then marks the list as set up. Each
 * time the object is enabled after setup, the episode is refreshed and the marker, the empty-state
 * view and every item are updated.
 */
using UnityEngine;

public class TimeLevelListController : LevelListController
{
    public GameObject availableTimeLevelMarker;

    public override void Setup(GameScenario gameScenario)
    {
        this.gameScenario = gameScenario;
        var ourTransform = transform;
        foreach (var level in gameScenario.TimeEpisode.Levels)
        {
            var item = Instantiate(listItemPrefab);
            var itemTransform = item.transform;
            listItems.Add(item);
            itemTransform.SetParent(ourTransform);
            itemTransform.localScale = Vector3.one;
            item.Setup(level);
            item.transform.SetAsFirstSibling();
        }
        availableTimeLevelMarker.SetActive(gameScenario.TimeEpisode.IsAnyAvailableLevels);
        isSettedUp = true;
    }

    void OnEnable()
    {
        audioSource.PlayOneShot(enableSFX);
        // gameScenario stays null until Setup runs, so an enable before that only plays the sound.
        if (gameScenario != null)
        {
            gameScenario.TimeEpisode.Update();
            UpdateValues();
        }
    }

    public override void UpdateValues()
    {
        availableTimeLevelMarker.SetActive(gameScenario.TimeEpisode.IsAnyAvailableLevels);
        // The empty-state view is shown when no time level is unlocked.
        noPicturesView.SetActive(gameScenario.TimeEpisode.UnlockedLevels.Count == 0);
        foreach (var x in listItems)
        {
            x.UpdateValues();
        }
    }
}
