using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Fixed answers with no store behind them. Every price is 0.99 USD, every purchase succeeds and
/// restore always reports false.
/// </summary>
public class IAPEditor : IAPPlatform
{
	public void Init (Player player, StoreConfig storeConfig)
	{
		
	}
	
	public void GetPrice (InAppProduct product, Action<Money> callback)
	{
		Money money = new Money(MoneyType.Real);
		money.amount = 0.99f;
		money.amountText = "0.99";
		money.currencyCode = "USD";

		if (callback != null) {
			callback(money);
		}
	}
	
	public void Purchase (InAppProduct product, Action<bool, string> callback)
	{
		if (callback != null) {
			// Passes the product ID where the store implementation passes the receipt.
			callback(true, product.ProductID);
		}
	}

	public void RestorePurchases (Action<bool> callback)
	{
		if (callback != null) {
			callback(false);
		}
	}
}
