/*
 * Items priced in virtual money. The price is the serialized Money, and buying checks the wallet
 * synchronously, then withdraws, applies and reports through the receipt.
 */
using UnityEngine;
using System;

public class VirtualMoneyShopItem : ShopItem {

    public Money price;

    public override void GetPrice(System.Action<Money> callback)
    {
        callback(price);
    }

    protected override void Apply(Player player, bool restored = false)
    {
        // A restore logs no spend.
        if (!restored)
        {
            ExternalAnalytics.LogEventSpendVirtualCurrency(ID, price.currency.ToString(), price.amount);
        }
    }

    public override void BeginBuy(Player player, System.Action<Receipt> callback)
    {
        Receipt r = new Receipt(this.name, this.name);
        r.Price = this.price;
        Money shortage;
        // The price is withdrawn before Apply runs. When the wallet is short, nothing changes and
        // the receipt carries the missing amount.
        if(player.Wallet.Enough(price, out shortage))
        {
            player.Wallet.Withdrawal(price);
            Apply(player);
            r.Status = PurchaseStatus.OK;
        }
        else
        {
            r.ErrorMessage = "Not Enoigh Money, reminder: " + shortage.FullAmountText;
            r.Status = PurchaseStatus.Failed;
            r.Shortage = shortage;
        }
        if(callback != null){
            callback(r);
        }   
    }
}
