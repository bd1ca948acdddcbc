using System;
using UnityEngine;

/// <summary>
/// One store product with its id in each store.
/// </summary>
[Serializable]
public class InAppProduct
{
    public bool consumable;
    public string appStoreInAppId;
    public string googlePlayInAppId;
    public string windowsStoreInAppId;

    /// <summary>
    /// The id in the current platform's store: Prime31 (IAPCombo) reports products by it. Unity IAP
    /// only needs it stable, and maps it to each store's id itself.
    /// </summary>
    public string ProductID
    {
        get
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                return appStoreInAppId;
            return googlePlayInAppId;
        }
    }
}
