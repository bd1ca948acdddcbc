/*
 * Abstract base for shop entries stored as assets. Subclasses supply price lookup, purchase and
 * Apply, while the asset name serves as ID and as the prefix of localization keys.
 */
using UnityEngine;
using System;
using I2.Loc;

public abstract class ShopItem : ScriptableObject {

    public string   title;
    public string   description;
    public Sprite   icon;
    public AudioClip purchaseSound;
   

    protected Money itemPrice;
    public abstract void GetPrice(Action<Money> callback);
    protected abstract void Apply(Player player, bool restored = false);
    public abstract void BeginBuy(Player player, Action<Receipt> callback);

    protected ShopItem(){}

    public string ID{
        get{ 
            return this.name;
        }
    }

    public string Title{
        get{ 
            string new_title = string.Empty;
            // For an asset named Coins the key is Coins_Title; when no translation exists, the
            // serialized title is returned.
            string key = string.Format("{0}_Title",ID);
            if(LocalizationManager.TryGetTermTranslation (key, out new_title))
                return new_title;
            return title;
        }
    }

    public virtual string Description{
        get{ 
            string new_desc = string.Empty;
            string key = string.Format("{0}_Description",ID);
            if(LocalizationManager.TryGetTermTranslation (key, out new_desc))
                return new_desc;
            return description; 
        }
    }

    /// <summary>
    /// Restoring does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void Restore(Player player){}
}
