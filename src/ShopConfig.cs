/*
 * Asset holding the free and regular shop item lists plus the special offer definitions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopConfig : ScriptableObject
{
    public  List<ShopItem>          freeShopItems;
    public  List<ShopItem>          shopItems;
    public  List<SpecialOfferConfig> specialOffers;
}
