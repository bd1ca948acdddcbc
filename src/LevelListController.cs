using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "posts" feed of the main menu: one item per scenario level; an item shows itself once its
/// level is unlocked. Items are created once, by the first Init; taps on them are forwarded to
/// onLevelSelected between Init and Terminate.
/// </summary>
public class LevelListController : MonoBehaviour
{
    public LevelListItemView listItemPrefab;
    public AudioSource audioSource;
    public AudioClip enableSFX;
    public GameObject noPicturesView;

    public event Action<Level> onLevelSelected;

    protected GameScenario gameScenario;
    protected List<LevelListItemView> listItems = new List<LevelListItemView>();
    protected bool isSettedUp;

    public void Init(GameScenario gameScenario)
    {
        if (!isSettedUp)
            Setup(gameScenario);
        foreach (var item in listItems)
            item.onSelected += OnItemSelected;
    }

    public virtual void Setup(GameScenario gameScenario)
    {
        this.gameScenario = gameScenario;
        foreach (var level in gameScenario.ScenarioLevels)
        {
            LevelListItemView item = Instantiate(listItemPrefab, transform);
            listItems.Add(item);
            item.Setup(level);
            // The newest level is shown first.
            item.transform.SetAsFirstSibling();
        }
        isSettedUp = true;
    }

    public virtual void UpdateValues()
    {
        noPicturesView.SetActive(gameScenario.UnlockedScenarioLevels.Count == 0);
        foreach (var item in listItems)
            item.UpdateValues();
    }

    public void Terminate()
    {
        foreach (var item in listItems)
            item.onSelected -= OnItemSelected;
    }

    void OnItemSelected(Level level)
    {
        if (level.IsUnlocked && onLevelSelected != null)
            onLevelSelected(level);
    }
}
