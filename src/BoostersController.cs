using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boosters of the level briefing. A tap on a booster the player has toggles it for the next
/// level; a tap on a missing one opens its purchase, and a bought booster is selected.
/// </summary>
public class BoostersController : MonoBehaviour
{
    public BoosterItemView boosterItemPrefab;
    public Transform container;
    public ConsumableIconsConfig consumableIcons;
    public ConsumableViewController consumableViewController;

    List<BoosterItemView> views = new List<BoosterItemView>();
    List<BallType> boosters = new List<BallType>();
    Player player;

    public void Init(List<BallType> availableBoosters, Player player)
    {
        this.player = player;
        foreach (BallType booster in availableBoosters)
        {
            BoosterItemView view = Instantiate(boosterItemPrefab, container);
            view.name = "Booster_" + booster;
            view.onClicked += OnBoosterClicked;
            views.Add(view);
            boosters.Add(booster);
        }
        UpdateViews();
    }

    public void Terminate()
    {
        foreach (var view in views)
        {
            view.onClicked -= OnBoosterClicked;
            Destroy(view.gameObject);
        }
        views.Clear();
        boosters.Clear();
        player = null;
    }

    void UpdateViews()
    {
        for (int i = 0; i < views.Count; i++)
        {
            ConsumableItem item = player.Inventory.GetConsumableItem(boosters[i].ToString());
            views[i].ShowBooster(consumableIcons.GetSpriteByType(boosters[i]), item.Count);
            views[i].SetSelected(item.Selected);
        }
    }

    void OnBoosterClicked(BoosterItemView view)
    {
        ConsumableItem item = player.Inventory.GetConsumableItem(boosters[views.IndexOf(view)].ToString());
        if (item.Selected || item.Count > 0)
        {
            item.Selected = !item.Selected;
            UpdateViews();
        }
        else
        {
            consumableViewController.Init(item, (bought) => {
                // The briefing may be gone by the time the purchase screen closes.
                if (player == null)
                    return;
                if (bought)
                    item.Selected = true;
                UpdateViews();
            });
        }
    }
}
