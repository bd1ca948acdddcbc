/*
 * Watching a rewarded video adds shotsCount lives one at a time, one by default, before the base
 * logs it.
 */
using UnityEngine;

public class ShotsRewardedShopItem : RewardedVideoShopItem {

    public int shotsCount = 1;

    protected override void Apply(Player player, bool restored = false)
    {
        for (int i = 0; i < shotsCount; i++)
            player.Inventory.Lives.AddLife();
        base.Apply(player,false);
    }
}
