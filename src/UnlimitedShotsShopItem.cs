/*
 * Makes the player's lives unlimited for the configured hours, then logs the virtual-money spend.
 */
using UnityEngine;

public class UnlimitedShotsShopItem : VirtualMoneyShopItem {
    public int hours;
    protected override void Apply(Player player, bool restored = false)
    {
        player.Inventory.Lives.MakeUnlimited(hours);
        base.Apply(player,false);
    }
}
