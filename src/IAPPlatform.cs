using System;

/// <summary>
/// A store behind IAPService (IAPEditor, IAPUnityCrossPlatform, IAPCombo).
/// </summary>
public interface IAPPlatform
{
    void Init(Player player, StoreConfig storeConfig);
    void GetPrice(InAppProduct product, Action<Money> callback);
    void Purchase(InAppProduct product, Action<bool, string> callback);
    void RestorePurchases(Action<bool> callback);
}
