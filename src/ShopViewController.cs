using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wallet top-up: the shop items, the free video items when asked, and the special offer of the
/// moment. Given a price, it closes itself once the wallet covers it and reports success(true);
/// closed otherwise it reports success(false). The callback runs once the screen is gone.
/// </summary>
public class ShopViewController : UIViewController
{
    public ShopItemController shopItemPrefab;
    public FreeShopItemController freeShopItemPrefab;
    public Transform shopItemsContainer;
    public Transform freeShopItemsContainer;
    /// <summary>
    /// Shows the special offer's combo item; hidden when there is no offer.
    /// </summary>
    public ShopItemController specialOfferController;

    Money price;
    bool enableFreeSuggestedItems;
    Action<bool> success;
    bool finishStatus;
    // Created once, so the free items keep their cooldown between visits.
    List<ShopItemController> shopItemControllers;
    List<ShopItemController> freeShopItemControllers;
    List<ShopItemController> activeControllers = new List<ShopItemController>();

    public void Init(Money price, bool enableFreeSuggestedItems, Action<bool> success)
    {
        this.price = price;
        this.enableFreeSuggestedItems = enableFreeSuggestedItems;
        this.success = success;
        finishStatus = false;
        navigationController.Push(this);
    }

    public override void ViewWillAppear()
    {
        if (shopItemControllers == null)
        {
            shopItemControllers = CreateControllers(Shop.Instance.ShopItems, shopItemPrefab, shopItemsContainer, "ShopItem_");
            freeShopItemControllers = CreateControllers(Shop.Instance.FreeShopItems, freeShopItemPrefab, freeShopItemsContainer, "FreeShopItem_");
        }
        Player player = User.Player;
        activeControllers.AddRange(shopItemControllers);
        freeShopItemsContainer.gameObject.SetActive(enableFreeSuggestedItems);
        if (enableFreeSuggestedItems)
            activeControllers.AddRange(freeShopItemControllers);

        SpecialOffer offer = Shop.Instance.SpecialOffers.GetActualOffer(player);
        specialOfferController.gameObject.SetActive(offer != null);
        if (offer != null)
        {
            specialOfferController.shopItem = offer.GetShopItemByMoneySpent(User.GameExperience.MoneySpent);
            activeControllers.Add(specialOfferController);
            ExternalAnalytics.EventViewItem();
        }

        foreach (var c in activeControllers)
        {
            c.Init(player);
            c.ReceiptReceived += OnReceiptHandler;
        }
        base.ViewWillAppear();
    }

    public override void ViewDidAppear()
    {
        ExternalAnalytics.EventViewItemList();
        base.ViewDidAppear();
    }

    public override void ViewWillDisappear()
    {
        foreach (var c in activeControllers)
        {
            c.ReceiptReceived -= OnReceiptHandler;
            c.Terminate();
        }
        activeControllers.Clear();
        base.ViewWillDisappear();
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        Action<bool> callback = success;
        success = null;
        if (callback != null)
            callback(finishStatus);
    }

    void OnReceiptHandler(Receipt receipt)
    {
        Money shortage;
        if (receipt.Status == PurchaseStatus.OK && price != null && User.Player.Wallet.Enough(price, out shortage))
        {
            finishStatus = true;
            StartCoroutine(CloseAfterReceipt());
        }
    }

    // The item ends its receipt handling (UpdatePrice) on the open shop; the shop closes on the next frame.
    IEnumerator CloseAfterReceipt()
    {
        yield return null;
        Back();
    }

    static List<ShopItemController> CreateControllers<T>(List<ShopItem> items, T prefab, Transform container, string namePrefix) where T : ShopItemController
    {
        List<ShopItemController> controllers = new List<ShopItemController>();
        foreach (ShopItem item in items)
        {
            T c = Instantiate(prefab, container);
            c.name = namePrefix + item.ID;
            c.shopItem = item;
            controllers.Add(c);
        }
        return controllers;
    }
}
