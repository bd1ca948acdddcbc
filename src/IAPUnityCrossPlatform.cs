/*
 * Bridges the game's store interface to Unity IAP. Init registers every configured shop item under
 * its App Store, Google Play and Windows Store IDs and starts initialization; price requests made
 * before OnInitialized are queued and replayed. Purchase remembers one pending callback keyed by
 * product ID. ProcessPurchase validates each receipt locally, then either hands the result to that
 * callback or, with no matching callback, grants the item to the stored player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPUnityCrossPlatform : IAPPlatform, IStoreListener 
{
	Player player;
	StoreConfig storeConfig;
	private IStoreController controller;
	private IExtensionProvider extensions;

	public bool IsInitialized;
	/// <summary>
	/// Deferred GetPrice calls; they run in order and are cleared once OnInitialized fires, and
	/// they stay queued if initialization fails.
	/// </summary>
	private List<Action> initFinishedHandlers = new List<Action>();
	/// <summary>
	/// Only one purchase callback is held at a time: the key is the product ID it waits for, and an
	/// empty key with a null action means none is waiting. A new Purchase replaces any earlier one.
	/// </summary>
	private KeyValuePair<string, Action<bool, Product, string>> purchaseResultHandler = 
		new KeyValuePair<string, Action<bool, Product, string>>(string.Empty, null);

	public IAPUnityCrossPlatform()
	{

	}

	public void Init(Player player, StoreConfig storeConfig) {
		// A second call after success is ignored; after OnInitializeFailed the flag stays false,
		// so calling again starts a fresh initialization.
		if (IsInitialized) {
			return;
		}

		this.player = player;
		this.storeConfig = storeConfig;
		
		var config = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (RealMoneyShopItem item in storeConfig.shopItems) {
			// The consumable flag picks the Unity product type, and the same ProductID maps to a
			// different store-specific ID on each platform.
			config.AddProduct (item.product.ProductID, item.product.consumable ? ProductType.Consumable : ProductType.NonConsumable, new IDs(){
				{item.product.appStoreInAppId, AppleAppStore.Name},
				{item.product.googlePlayInAppId, GooglePlay.Name},
				{item.product.windowsStoreInAppId, WinRT.Name}
			});
		}
		UnityPurchasing.Initialize(this, config);
	}
	
	public void GetPrice (InAppProduct product, Action<Money> callback)
	{
		if (!IsInitialized) {
			// Queued until the store is ready; OnInitialized then re-enters this method with the
			// same arguments.
			initFinishedHandlers.Add (() => GetPrice (product, callback));
			return;
		}
		
		var storeProduct = controller.products.WithID (product.ProductID);
		// Unknown products produce no callback at all, so a caller waiting on one receives
		// nothing.
		if (storeProduct != null) {
			Money money = new Money(storeProduct.metadata.localizedPrice.ToString(), MoneyType.Real, storeProduct.metadata.isoCurrencyCode);
			if (callback != null) {
				callback (money);
			}
		}
	}
	
	public void Purchase (InAppProduct product, Action<bool, string> callback)
	{
		if (callback != null) {
			// The wrapper passes the product's receipt as the string and clears the handler after
			// one delivery, so each purchase result reaches the caller once.
			Action<bool, Product, string> purchaseResult = (state, p, failureReason) => {
				callback (state, p.receipt);
				purchaseResultHandler = new KeyValuePair<string, Action<bool, Product, string>>(string.Empty, null);
			};
			purchaseResultHandler = new KeyValuePair<string, Action<bool, Product, string>>(product.ProductID, purchaseResult);
		}
		
		// Runs even without a callback; the outcome then goes through ProcessPurchase's fallback
		// path.
		controller.InitiatePurchase (product.ProductID);
	}
	
	public void RestorePurchases (Action<bool> callback)
	{
		// Uses the Apple extension and forwards the callback as its completion handler.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
	}
		
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		IsInitialized = false;
		Debug.Log("Unity Purchasing initializing failed");
	}
	
		#region IStoreListener implementation

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var validPurchase = true;
		// Validates locally against the embedded Google Play and Apple tangle data and the app's
		// bundle identifier.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		try {
            var result = validator.Validate(e.purchasedProduct.receipt);
                
            Debug.Log("Receipt is valid. Contents:");
            foreach(IPurchaseReceipt productReceipt in result) {
	            Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException) {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        Debug.Log("Purchase completed, validation result: " + validPurchase);

		// A waiting Purchase call for this exact product takes precedence: it gets the validation
		// flag, and the transaction is completed even when the receipt failed validation.
		if (purchaseResultHandler.Value != null && purchaseResultHandler.Key == e.purchasedProduct.definition.id) {
			purchaseResultHandler.Value(validPurchase, e.purchasedProduct, string.Empty);
			return PurchaseProcessingResult.Complete;
		}
		
		// With no matching callback, as with purchases delivered at startup, a valid receipt
		// grants the item to the player stored by Init.
		if (validPurchase) {
			RealMoneyShopItem realMoneyShopItem = storeConfig.GetRealMoneyShopItemById (e.purchasedProduct.definition.id);
			if (realMoneyShopItem != null) {
				realMoneyShopItem.Restore (player);
				return PurchaseProcessingResult.Complete;
			} else {
				// Unknown product IDs are left Pending, so the store keeps the transaction
				// unfinished instead of confirming it.
				return PurchaseProcessingResult.Pending;
			}
		}
		
		// Invalid receipts with no waiting callback are completed without granting anything.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		// Failures for other products, or with no pending callback, are dropped; the reason text
		// is the enum name.
		if (purchaseResultHandler.Value != null && purchaseResultHandler.Key == i.definition.id) {
			purchaseResultHandler.Value (false, i, p.ToString());
		}
	}
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		IsInitialized = true;
		
		this.controller = controller;
		this.extensions = extensions;

		// Handlers run in queue order. IsInitialized is already true here, so a replayed GetPrice
		// completes instead of re-enqueuing while the list is being iterated.
		foreach (var handler in initFinishedHandlers) {
			if (handler != null) {
				handler();
			}
		}
		initFinishedHandlers.Clear ();
	}

		#endregion
}
