using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Booster buttons inside the in-game boosters panel, one per booster the level allows. Picking one
/// spends it and drops it into the cup; with none left it is bought first and then picked again.
/// </summary>
public class InGameBoostersController : MonoBehaviour
{
    public ConsumableIconsConfig iconsConfig;
    public BoosterInGamePanelView panelView;
    public ConsumableViewController consumableViewController;
    public Button openPanelButton;
    public List<Button> boosterButtons;
    public List<Image> boosterIcons;
    public List<Text> boosterCountTexts;

    private Game game;
    private Player player;
    private List<BallType> boosters = new List<BallType>();

    public void Init(Game game, Player player)
    {
        this.game = game;
        this.player = player;
        boosters = game.GameConfig.availableBoosters;
        openPanelButton.gameObject.SetActive(boosters.Count > 0);
        for (int i = 0; i < boosterButtons.Count; i++)
        {
            boosterButtons[i].gameObject.SetActive(i < boosters.Count);
            if (i < boosters.Count)
            {
                boosterIcons[i].sprite = iconsConfig.GetSpriteByType(boosters[i]);
            }
        }
        UpdateCounts();
    }

    public void Terminate()
    {
        game = null;
        player = null;
    }

    /// <summary>
    /// Button handler; index is the booster's place in the level's available boosters.
    /// </summary>
    public void OnBoosterBtn(int index)
    {
        if (game == null || index < 0 || index >= boosters.Count)
        {
            return;
        }
        BallType booster = boosters[index];
        ConsumableItem item = player.Inventory.GetConsumableItem(booster.ToString());
        if (item.Spend(1))
        {
            game.AddBooster(booster);
            ExternalAnalytics.LogBoosterActivated(item.ID, game.currentLevel.ID, game.currentLevel.IsCompleted);
            UpdateCounts();
            panelView.Close();
        }
        else
        {
            consumableViewController.Init(item, (bool success) =>
            {
                UpdateCounts();
                if (success)
                {
                    OnBoosterBtn(index);
                }
            });
        }
    }

    void UpdateCounts()
    {
        if (player == null)
        {
            return;
        }
        for (int i = 0; i < boosters.Count && i < boosterCountTexts.Count; i++)
        {
            boosterCountTexts[i].text = player.Inventory.GetConsumableItem(boosters[i].ToString()).Count.ToString();
        }
    }
}
