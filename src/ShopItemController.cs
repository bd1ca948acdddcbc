/*
 * Base view for a single shop entry. Init fills in the title, description and icon when those
 * fields are set, then UpdatePrice disables the buy button until the item reports its price.
 * Pressing buy starts the item's purchase. The receipt handler plays the purchase sound on
 * success, opens the shop with the required price on a shortage, notifies ReceiptReceived and then
 * refreshes the price.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemController: MonoBehaviour
{
    public ShopItem shopItem;
    public Text titleText;
    public Text descriptionText;
    public Image iconImage;
    public PriceView priceView;
    public Button buyButton;
    public AudioSource purchaseAudio;

    public ShopViewController shopViewController;
	public LoadingViewController loadingViewController;
    
    protected Player player;

    public Action<Receipt> ReceiptReceived;

	public bool enableFreeSuggestedItems = true;
    public void InitWithShopItem(ShopItem shopItem, Player player)
    {
        this.shopItem = shopItem;
        Init(player);
    }

    public virtual void Init(Player player)
    {
        this.player = player;
        // The text and image fields are optional; Unity's object truth test skips any that are
        // unassigned.
        if (titleText)
        {
            titleText.text = shopItem.Title;
        }
        if (descriptionText)
        {
            descriptionText.text = shopItem.Description;
        }
        if (iconImage)
        {
            iconImage.sprite = shopItem.icon;
        }

        UpdatePrice();
    }

    public virtual void Terminate()
    {

    }

    public void OnBuyBtnPressed()
    {
        if (loadingViewController != null)
        {
            loadingViewController.StartLoading();
        }
        shopItem.BeginBuy(player, OnReceipt);
    }

    protected virtual void OnReceipt(Receipt r)
    {
        if (loadingViewController != null)
        {
            loadingViewController.FinishLoading();
        }
        if (r.Status == PurchaseStatus.OK)
        {
            if (shopItem.purchaseSound != null)
            {
                purchaseAudio.PlayOneShot(shopItem.purchaseSound);
            }
        }
        else if(r.Shortage != null)
        {
            if (shopViewController != null)
            {
				// After a successful top-up in the shop, the purchase is retried automatically
				// through OnBuyBtnPressed.
				shopViewController.Init(r.Price, enableFreeSuggestedItems, (bool success) => 
					{
						if(success)
						{
							OnBuyBtnPressed();
						}
					});
            }
            Debug.Log(r.ErrorMessage);
        }
        // Subscribers hear about every receipt, successful or failed, before the price is
        // refreshed.
        if (ReceiptReceived != null)
        {
            ReceiptReceived(r);
        }
        UpdatePrice();
    }

    protected virtual void UpdatePrice()
    {
        priceView.SetLoadingState();
        buyButton.enabled = false;
        // The button stays disabled until the item calls EnableBuyBtn with its price.
        shopItem.GetPrice(EnableBuyBtn);
    }

    protected void EnableBuyBtn(Money price)
    {
        buyButton.enabled = true;
        priceView.SetPrice(price);
    }
}
