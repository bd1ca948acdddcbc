/*
 * Implements IAPPlatform on top of the IAP plugin. Init stores the player and config, initializes
 * the plugin with the Android public key and requests store data for every shop item. Fetched
 * products are cached by productId, and price lookups use the cache first and fall back to a
 * one-product fetch. Purchases are routed by consumability, and restored Google Play IDs are
 * matched back to shop items and restored for the player, which relies on Init having set
 * storeConfig and player.
 */
using System;
using System.Collections.Generic;

public class IAPCombo : IAPPlatform
{
    Player player;
    StoreConfig storeConfig;
    /// <summary>
    /// Keyed by the store's productId, while lookups use InAppProduct.ProductID, so the two must
    /// match for a cache hit.
    /// </summary>
    Dictionary<string, IAPProduct> cachedProducts = new Dictionary<string, IAPProduct>();
    Action<bool> restoreTransactionCallback;

    public void Init(Player player, StoreConfig storeConfig) {
        this.player = player;
        this.storeConfig = storeConfig;
        
        // The plugin is initialized before any product request is issued.
        IAP.init(storeConfig.androidPublicKey);

        List<InAppProduct> products = new List<InAppProduct>();
        foreach (RealMoneyShopItem item in storeConfig.shopItems) {
            products.Add(item.product);
        }

        LoadProducts(products);
    }

    public void GetPrice(InAppProduct product, Action<Money> callback) {
        // The callback only runs once a product is found, possibly later after a fetch; if the
        // store returns nothing for the ID, it is never called.
        TryGetProduct(product, (iAPProduct) => {
            Money price = new Money(iAPProduct.price, MoneyType.Real, string.Empty);
            price.currencyCode = iAPProduct.currencyCode;
            if (null != callback) {
                callback(price);
            }
        });
    }

    public void Purchase(InAppProduct product, Action<bool, string> callback) {
        // Consumable and non-consumable items go through separate plugin calls, and both pass
        // status and transaction through unchanged.
        if (product.consumable) {
            IAP.purchaseConsumableProduct(product.ProductID, (status, transaction) => {
                if (null != callback) {
                    callback(status, transaction);
                }    
            });
        } else {
            IAP.purchaseNonconsumableProduct(product.ProductID, (status, transaction) => {
                if (null != callback) {
                    callback(status, transaction);
                }   
            });
        }
    }

    public void RestorePurchases(Action<bool> callback) {
        // The caller is told true right away, before the plugin restore starts; each restored ID
        // later arrives in RestorePurchase.
        if (null != callback) {
            callback(true);
        }
        IAP.restoreCompletedTransactions(RestorePurchase);
    }

    void LoadProducts(List<InAppProduct> products, Action<Dictionary<string, IAPProduct>> callback = null) {
        List<string> appStoreSKU = new List<string>();
        List<string> googlePlaySKU = new List<string>();
        foreach (InAppProduct product in products) {
            // Both SKU lists are filled in step, one entry per product, so the plugin gets an App
            // Store and a Google Play ID for each.
            appStoreSKU.Add(product.appStoreInAppId);
            googlePlaySKU.Add(product.googlePlayInAppId);
        }
        IAP.requestProductData(appStoreSKU.ToArray(), googlePlaySKU.ToArray(), (productList) => {
            // Results are merged into the cache first, and the callback then receives the whole
            // cache, not just this batch.
            CacheProducts(productList);    
            if (null != callback) {
                callback(cachedProducts);
            }
        });
    }

    void CacheProducts(List<IAPProduct> productList) {
        if (null == productList) {
            return;    
        }

        foreach (IAPProduct product in productList) {
            // A re-fetched product replaces its older entry, so the cache holds the latest data
            // per ID.
            if (cachedProducts.ContainsKey(product.productId)) {
                cachedProducts[product.productId] = product;                                   
            }
            else {
                cachedProducts.Add(product.productId, product);
            }
        }
    }

    void TryGetProduct(InAppProduct product, Action<IAPProduct> callback) {
        // Without a callback nothing can be delivered, so no fetch is started.
        if (null != callback) {
            if (cachedProducts.ContainsKey(product.ProductID)) {           
                callback(cachedProducts[product.ProductID]);
            }
            else {
                List<InAppProduct> listProduct = new List<InAppProduct>() { product };            
                LoadProducts(listProduct, (products) => {
                    // The requested ID is checked again because the store may not return it.
                    if (null != products && products.ContainsKey(product.ProductID)) {
                        callback(products[product.ProductID]);
                    }
                });
            }
        }
    }

    private void RestoreTransactionsFinishHandler() {
        
    }

    private void RestoreTransactionsFailedHandler(string error) {
        
    }

    void RestorePurchase(string productID) {
        foreach (RealMoneyShopItem item in storeConfig.shopItems) {
            // Matching uses the Google Play ID only, and every shop item carrying that ID is
            // restored.
            if (item.product.googlePlayInAppId == productID) {
                item.Restore(player);
            }
        }
    }
}
