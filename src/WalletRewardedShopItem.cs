/*
 * Rewarded-video item that deposits itemMoney into User.Player's wallet rather than the passed
 * player's, and shows that amount as its description.
 */
using UnityEngine;

public class WalletRewardedShopItem : RewardedVideoShopItem {
    public Money itemMoney;
    protected override void Apply(Player player, bool restored = false)
    {
        User.Player.Wallet.Deposit(itemMoney);
        ExternalAnalytics.LogEventEarnVirtualCurrency(itemMoney.currency.ToString(),itemMoney.amount);
        base.Apply(player, false);
    }
    public override string Description{
        get{ 
            return itemMoney.FullAmountText;
        }
    }
}
