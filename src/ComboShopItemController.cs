/*
 * Shop item view for a bundle. When the assigned item is a combo, it shows one booster view per
 * bundled consumable, with that consumable's icon and count, and shows the unlimited-shots label
 * when hours are set. For any other item, and on Terminate, every part is reset and hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboShopItemController : ShopItemController
{
    public ConsumableIconsConfig consumableIcons;
    public GameObject walletItemMainView;
    public List<BoosterItemView> consumableItemViews;
    public UnlimitedShotsLabelView unlimitedLivesView;

    ComboShopItem ComboShopItem
    {
        get
        {
            // The cast yields null for any other item kind, and UpdateView treats that as the
            // signal to hide everything.
            return shopItem as ComboShopItem;
        }
    }

    public override void Init(Player player)
    {
        base.Init(player);
        UpdateView();
    }

    public override void Terminate()
    {
        base.Terminate();
        HideViews();
    }

    void UpdateView()
    {
        if (ComboShopItem != null)
        {
            walletItemMainView.SetActive(true);
            // Each bundled consumable is paired by position with the booster view at the same
            // index.
            for (int i = 0; i < ComboShopItem.consumableItems.Count; i++)
            {
                ComboShopItem.ComboShopItemConsumableItem item = ComboShopItem.consumableItems[i];
                consumableItemViews[i].ShowBooster(consumableIcons.GetSpriteByType(item.itemId), item.count);
            }
            // The label appears only for a positive number of hours.
            if (ComboShopItem.unlimitedShotsHours > 0)
            {
                unlimitedLivesView.Show(ComboShopItem.unlimitedShotsHours);
            }
        }
        else
        {
            HideViews();
        }
    }

    void HideViews()
    {
        walletItemMainView.SetActive(false);
        foreach (var x in consumableItemViews)
        {
            x.ResetAndHide();
        }
        unlimitedLivesView.ResetAndHide();
    }
}
