// Stand-in for Prime31 IAP Combo (global IAP, IAPProduct): a store that answers unpaid; prices come from the store catalogue (RALMENEX_STORE), every purchase is declined and restore finds nothing paid.
using System;
using System.Collections.Generic;

public class IAPProduct
{
    public string productId;
    public string price;
    public string currencyCode;
}

public static class IAP
{
    public static void init(string androidPublicKey)
    {
        Console.WriteLine("Prime31 IAP: init");
    }

    /// <summary>
    /// Answers at once with the Android SKUs the catalogue sells.
    /// </summary>
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        Dictionary<string, KeyValuePair<string, string>> catalogue = StoreCatalogue.Load(null);
        List<IAPProduct> products = new List<IAPProduct>();
        foreach (string sku in androidSkus ?? new string[0])
        {
            KeyValuePair<string, string> price;
            if (!string.IsNullOrEmpty(sku) && StoreCatalogue.TryGetPrice(catalogue, sku, out price))
            {
                products.Add(new IAPProduct { productId = sku, price = price.Key, currencyCode = price.Value });
            }
        }
        Console.WriteLine("Prime31 IAP: " + products.Count + " products");
        if (completionHandler != null)
        {
            completionHandler(products);
        }
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        Decline(productId, completionHandler);
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        Decline(productId, completionHandler);
    }

    /// <summary>
    /// Nothing was paid, so the handler is never called.
    /// </summary>
    public static void restoreCompletedTransactions(Action<string> completionHandler)
    {
        Console.WriteLine("Prime31 IAP: restoring purchases");
    }

    static void Decline(string productId, Action<bool, string> completionHandler)
    {
        Console.WriteLine("Prime31 IAP: purchase of " + productId + " declined");
        if (completionHandler != null)
        {
            completionHandler(false, "declined");
        }
    }
}
