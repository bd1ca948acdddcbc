using System;
using UnityEngine;

/// <summary>
/// Singleton that hands purchases to the store of the platform: fixed answers in the editor,
/// Unity IAP on devices.
/// </summary>
public class IAPService
{
    private static IAPService instance;
    private IAPPlatform platform;

    IAPService()
    {
    }

    public static IAPService Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IAPService();
            }
            return instance;
        }
    }

    /// <summary>
    /// The store is chosen once. isMetroDebug lets the editor use the real store.
    /// </summary>
    public void Init(Player player, StoreConfig storeConfig)
    {
        if (platform == null)
        {
            if (Application.isEditor && !storeConfig.isMetroDebug)
                platform = new IAPEditor();
            else
                platform = new IAPUnityCrossPlatform();
        }
        platform.Init(player, storeConfig);
    }

    public void GetPrice(InAppProduct product, Action<Money> callback)
    {
        platform.GetPrice(product, callback);
    }

    public void Purchase(InAppProduct product, Action<bool, string> callback)
    {
        platform.Purchase(product, callback);
    }

    public void RestorePurchases(Action<bool> callback)
    {
        platform.RestorePurchases(callback);
    }
}
