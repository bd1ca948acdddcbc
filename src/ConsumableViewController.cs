/*
 * Pop-up that offers the shop item whose ID matches a consumable and reports back whether it was
 * bought. Init pushes the screen only when a match is found, and it subscribes to purchase
 * receipts. Finish unsubscribes and goes back. The callback fires after the view has disappeared,
 * and it reports true only after a successful purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConsumableViewController : UIViewController
{
    public ShopItemController shopItemController;
    public List<ConsumableShopItem> shopItems;
    public Text countText;

    ConsumableShopItem shopItem;
    Action<bool> backCallback;
    bool finishStatus;

    public void Init(ConsumableItem consumableItem, Action<bool> callback)
    {
        backCallback = callback;
        shopItem = null;
        foreach (ConsumableShopItem x in shopItems)
        {
            // Matching compares the string form of the item ID with the consumable's string ID;
            // the first match wins.
            if (x.itemID.ToString() == consumableItem.ID)
            {
                shopItem = x;
                break;
            }
        }
        if (shopItem != null)
        {
            countText.text = string.Format("x{0}", shopItem.count);
            shopItemController.InitWithShopItem(shopItem, User.Player);
            shopItemController.ReceiptReceived += OnReceiptHandler;
            navigationController.Push(this);
        }
        
    }

    public override void Back()
    {
        // Closing the screen this way reports false.
        Finish(false);
    }

    void OnReceiptHandler(Receipt receipt)
    {
        if (receipt.Status == PurchaseStatus.OK)
        {
            Finish(true);
        }
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        if (backCallback != null)
        {
            backCallback(finishStatus);
        }
        
    }

    void Finish(bool status)
    {
        shopItemController.ReceiptReceived -= OnReceiptHandler;
        // The status is stored here because the callback only runs later, in ViewDidDisappear.
        finishStatus = status;
        base.Back();
    }
}
