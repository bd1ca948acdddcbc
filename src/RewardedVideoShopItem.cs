/*
 * Items paid for by watching a rewarded video. The price is a free Money offered only while
 * AdvService has a video ready, and buying plays the video and applies the reward if it was shown.
 */
using UnityEngine;

public class RewardedVideoShopItem : ShopItem {

    /// <summary>
    /// When no video is available the callback is never invoked, so the caller receives no price.
    /// </summary>
    public override void GetPrice(System.Action<Money> callback)
    {
        Debug.Log("Video Is Available: " + AdvService.Instance.IsRewardedVideoAvailable);
        if(AdvService.Instance.IsRewardedVideoAvailable)
        {
            Money m = new Money(MoneyType.Free);
            m.amount = 0;
            m.amountText = "Free";
            callback(m);
        }
	}

    protected override void Apply(Player player, bool restored = false)
    {
        if (!restored)
        {
            ExternalAnalytics.LogEventSpendVirtualCurrency(this.ID, MoneyType.Free.ToString(), 0);
        }
    }

    public override void BeginBuy(Player player, System.Action<Receipt> callback)
    {
        Receipt r = new Receipt(this.name, this.name);
        if(AdvService.Instance.IsRewardedVideoAvailable)
        {
            // Game audio is paused for the video and resumed in its completion callback, whatever
            // the outcome.
            AudioListener.pause = true;

            AdvService.Instance.ShowRewardedVideo((videoWasShown)=>
            { 
                AudioListener.pause = false;
                r.Status = videoWasShown? PurchaseStatus.OK : PurchaseStatus.Cancelled;
                if(r.Status == PurchaseStatus.OK)
                    Apply(player);
                
                if(callback != null){
                    callback(r);
                }   
            });
        }
        else{
            // Without a video the receipt fails at once and no video is requested.
            r.Status = PurchaseStatus.Failed;
            if(callback != null){
                callback(r);
            }   
        }
    }

    public override void Restore(Player player)
    {
        Apply(player,true);
    }
}
