/*
 * Bought with virtual money; applying it adds count units to the consumable keyed by the ball
 * type's enum name.
 */
using UnityEngine;

public class ConsumableShopItem : VirtualMoneyShopItem {

    public BallType itemID;
    public int count;

    protected override void Apply(Player player, bool restored = false)
    {
        ConsumableItem item = player.Inventory.GetConsumableItem(itemID.ToString());
        item.Add(count);
        base.Apply(player,false);
    }
}
