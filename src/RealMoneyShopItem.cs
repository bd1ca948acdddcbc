/*
 * Base for items paid through the app store. The price comes from IAPService, and a successful
 * purchase applies the item. Apply then records analytics and the item's USD price unless the call
 * is a restore.
 */
using UnityEngine;
using System;

public class RealMoneyShopItem : ShopItem {

    public InAppProduct product;

    public int priceInUSD;

    public override void GetPrice(Action<Money> callback)
    {
        IAPService.Instance.GetPrice(product, callback);
    }

    /// <summary>
    /// A restored call skips both the analytics event and LogRealPurchase. Subclasses shown call
    /// this after their own effect.
    /// </summary>
    protected override void Apply(Player player, bool restored = false)
    {
        if (!restored)
        {
            bool first = User.GameExperience.NumberOfRealPurchases <= 0;
            ExternalAnalytics.LogEventPurchase(ID, Mathf.RoundToInt((float)User.GameExperience.TimeSpent.TotalHours), User.Player.GameScenario.CompletedScenarioLevelsCount,(User.GameExperience.NumberOfRealPurchases <= 0));
            User.GameExperience.LogRealPurchase(priceInUSD);
        }
    }

    public override void BeginBuy(Player player, Action<Receipt> callback)
    {
        bool isDebug = Debug.isDebugBuild;
        // In debug builds the item is applied and reported OK at once, without contacting the
        // store.
        if(isDebug)
        {
            Apply(player);
            Receipt r = new Receipt(this.name, this.name);
            r.Status = PurchaseStatus.OK;
            if(callback != null){
                callback(r);
            }
            return;
        }


        IAPService.Instance.Purchase(product, (status,trans)=> {
            Receipt r = new Receipt(this.name, this.name);
            // The store callback's flag alone decides: true applies the item and reports OK, false
            // reports Failed.
            r.Status = status?PurchaseStatus.OK:PurchaseStatus.Failed;
            if(status)
                Apply(player);
            if(callback != null){
                callback(r);
            }   
        });
    }

    public override void Restore(Player player)
    {
        Apply(player,true);
    }
}
