/*
 * Lazily created singleton that exposes the shop configuration asset, loaded once from Resources
 * under the name Shop. It also exposes the special offers, which are rebuilt from PlayerPrefs on
 * first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop{

    public const string shopConfigAssetName = "Shop";

    static Shop instance;
    private Shop(){

    }

    public static Shop Instance{
        get{ 
            // Config is set only here, so every list property reads from this one loaded asset.
            if(instance == null){
                ShopConfig shopConfig = Resources.Load<ShopConfig>(shopConfigAssetName);
                instance = new Shop
                {
                    Config = shopConfig
                };
            }
            return instance;
        }
    }

    public ShopConfig Config
    {
        private set;
        get;
    }

    public List<ShopItem> FreeShopItems
    {
        get{ 
            return Config.freeShopItems;
        }
    }

    public List<ShopItem> ShopItems
    {
        get{ 
            return Config.shopItems;
        }
    }

    private SpecialOffers specialOffers;

    public SpecialOffers SpecialOffers
    {
        get
        {
            // Built once; later calls reuse the same instance and its current offer.
            if(specialOffers == null)
            {
                specialOffers = SpecialOffers.LoadFromPrefs(Config.specialOffers);
            }
            return specialOffers;
        }
    }
}
