/*
 * Refills the player's lives when bought with virtual money, then logs the spend.
 */
using UnityEngine;

public class ShotsPackShopItem : VirtualMoneyShopItem {
    protected override void Apply(Player player, bool restored = false)
    {
        player.Inventory.Lives.Refill();
        base.Apply(player, false);
    }
}
