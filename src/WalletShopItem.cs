/*
 * Real-money pack that deposits itemMoney into the buyer's wallet and uses its formatted amount as
 * the description. The base always receives restored as false.
 */
using UnityEngine;

public class WalletShopItem : RealMoneyShopItem {

	public Money itemMoney;
    
    protected override void Apply (Player player, bool restored = false)
    {        
        ExternalAnalytics.LogEventEarnVirtualCurrency(itemMoney.currency.ToString(),itemMoney.amount);
        player.Wallet.Deposit(itemMoney);
        base.Apply(player, false);
    }

    public override string Description{
        get{ 
            return itemMoney.FullAmountText;
        }
    }
}
