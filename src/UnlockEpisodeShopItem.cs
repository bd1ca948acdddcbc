/*
 * Force-opens the scenario's available episode when one exists; the spend is logged either way.
 */
using UnityEngine;

public class UnlockEpisodeShopItem : VirtualMoneyShopItem {

    protected override void Apply(Player player, bool restored = false)
    {
        if(player.GameScenario.AvailableEpisode != null){
            player.GameScenario.AvailableEpisode.ForceOpen();
        }
        base.Apply(player, false);
    }
}
