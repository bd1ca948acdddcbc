using System.Collections.Generic;
using UnityEngine;

public class StoreConfig : ScriptableObject 
{
	public List<RealMoneyShopItem> shopItems;
	public string androidPublicKey;

	/// <summary>
	/// Just for debug purposes! Use it in editor only!
	/// </summary>
	public bool isMetroDebug;

	/// <summary>
	/// The first item with a matching ProductID wins; null when there is none.
	/// </summary>
	public RealMoneyShopItem GetRealMoneyShopItemById(string productId)
	{
		foreach (RealMoneyShopItem item in shopItems) {
			if (item.product.ProductID == productId) {
				return item;
			}
		}
		
		return null;
	}
}
