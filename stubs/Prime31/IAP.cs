// Stand-in for Prime31 IAP Combo (global IAP, IAPProduct): a store that answers unpaid; prices come from the store catalogue (RALMENEX_STORE), purchases are declined unless a test marked the product paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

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
        Dictionary<string, KeyValuePair<string, string>> catalogue = StoreCatalogue.Load(Prime31StoreStandIn.CataloguePath);
        List<IAPProduct> products = new List<IAPProduct>();
        foreach (string sku in androidSkus ?? new string[0])
        {
            KeyValuePair<string, string> price = new KeyValuePair<string, string>("0.99", "USD");
            if (!string.IsNullOrEmpty(sku) && (catalogue == null || catalogue.TryGetValue(sku, out price)))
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
        Purchase(productId, true, completionHandler);
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        Purchase(productId, false, completionHandler);
    }

    /// <summary>
    /// Calls back with the id of every paid non-consumable.
    /// </summary>
    public static void restoreCompletedTransactions(Action<string> completionHandler)
    {
        Console.WriteLine("Prime31 IAP: restoring purchases");
        foreach (string productId in Prime31StoreStandIn.PaidNonConsumables())
        {
            Console.WriteLine("Prime31 IAP: restored " + productId);
            if (completionHandler != null)
            {
                completionHandler(productId);
            }
        }
    }

    /// <summary>
    /// Success gives a JSON receipt; an unpaid product gives (false, "declined").
    /// </summary>
    static void Purchase(string productId, bool consumable, Action<bool, string> completionHandler)
    {
        bool ok = Prime31StoreStandIn.IsPaid(productId);
        string answer = "declined";
        if (ok)
        {
            if (!consumable)
            {
                Prime31StoreStandIn.MarkNonConsumable(productId);
            }
            answer = Prime31StoreStandIn.Receipt(productId);
        }
        Console.WriteLine("Prime31 IAP: purchase of " + productId + (ok ? " completed" : " declined"));
        if (completionHandler != null)
        {
            completionHandler(ok, answer);
        }
    }
}

public static class Prime31StoreStandIn
{
    static readonly HashSet<string> paid = new HashSet<string>();
    static readonly HashSet<string> nonConsumables = new HashSet<string>();
    static int transactions;

    // Test-only: overrides the store catalogue file (RALMENEX_STORE); null uses the setting.
    public static string CataloguePath;

    // Test-only: the account pays for this product; purchases then succeed, and restore redelivers it when it is not consumable (also learnt from a purchaseNonconsumableProduct call).
    public static void SetPaid(string productId, bool consumable = true)
    {
        paid.Add(productId);
        if (!consumable)
        {
            nonConsumables.Add(productId);
        }
    }

    internal static bool IsPaid(string productId)
    {
        return productId != null && paid.Contains(productId);
    }

    internal static void MarkNonConsumable(string productId)
    {
        nonConsumables.Add(productId);
    }

    internal static List<string> PaidNonConsumables()
    {
        List<string> ids = new List<string>(paid);
        ids.RemoveAll(id => !nonConsumables.Contains(id));
        return ids;
    }

    internal static string Receipt(string productId)
    {
        transactions++;
        return JsonSerializer.Serialize(new Dictionary<string, string>
        {
            { "productId", productId },
            { "purchaseTime", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) },
            { "orderId", "standin-" + transactions }
        });
    }
}
