/*
 * Turns advertisements off in player settings, then lets the real-money base log the purchase.
 */
using UnityEngine;

public class NoAdsShopItem : RealMoneyShopItem {
    protected override void Apply (Player player, bool restored = false)
    {        
        player.Settings.Advertisement = false;
        base.Apply(player, false);
    }
}
