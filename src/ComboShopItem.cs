/*
 * Sells a real-money bundle. When it is bought or restored, it adds counts to several consumable
 * ball items, deposits virtual money and grants timed unlimited shots. The real-money base then
 * handles purchase logging.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboShopItem : RealMoneyShopItem {

	public Money itemMoney;
    public List<ComboShopItemConsumableItem>    consumableItems;
    public int unlimitedShotsHours;

    protected override void Apply (Player player, bool restored = false)
    {        
        foreach (ComboShopItemConsumableItem cItem in this.consumableItems)
        {
            // The ball type's enum name is the inventory key, so two entries with the same type
            // both add to one item.
            ConsumableItem ci = player.Inventory.GetConsumableItem(cItem.itemId.ToString());
            ci.Add(cItem.count);
        }
        player.Wallet.Deposit(itemMoney);
        player.Inventory.Lives.MakeUnlimited(unlimitedShotsHours);
        ExternalAnalytics.LogEventEarnVirtualCurrency(itemMoney.currency.ToString(),itemMoney.amount);
        // Unlike most shown items, this passes restored through, so the base skips purchase
        // analytics on a restore.
        base.Apply(player, restored);
    }

    public override string Description{
        get{ 
            return itemMoney.FullAmountText;
        }
    }

    [System.Serializable]
    public class ComboShopItemConsumableItem
    {
        public BallType itemId;
        public int count;
    }
}
