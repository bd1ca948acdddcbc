/*
 * Time-limited bundle offers tied to a range of completed levels. SpecialOfferConfig describes one
 * offer, and SpecialOffer pairs a config with its activation time. SpecialOffers picks the config
 * matching the player's progress, keeps one current offer, and saves its id and activation time in
 * PlayerPrefs so the countdown survives restarts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpecialOfferConfig
{
    public string id;
    public List<SpecialOfferConfig.SpecialOfferShopItem> shopItems;

    /// <summary>
    /// startLevel and finishLevel form an inclusive range of completed levels in which the offer
    /// may be chosen.
    /// </summary>
    public int startLevel;
    public int finishLevel;

    /// <summary>
    /// How long the offer stays active after activation; one activated at 10:00 with 30 minutes
    /// expires at 10:30.
    /// </summary>
    public int lifeTimeMinutes;

    [System.Serializable]
    public class SpecialOfferShopItem
    {
        public ComboShopItem    shopItem;

        /// <summary>
        /// Selects this variant when the player's spent money falls within this interval.
        /// </summary>
        public Interval userSpentMoney;
    }

    public string ID{
        get { return this.id; }
    }
}

public class SpecialOffer
{
    private SpecialOfferConfig config;

    public SpecialOffer(SpecialOfferConfig config)
    {
        this.config = config;
        ActivatedTime = System.DateTime.UtcNow;
    }

    public SpecialOffer(SpecialOfferConfig config, System.DateTime activatedTime)
    {
        this.config = config;
        ActivatedTime = activatedTime;
    }

    public System.DateTime ActivatedTime
    {
        get;
        private set;
    }

    private System.DateTime AvailableTo
    {
        get
        {
            System.DateTime result = ActivatedTime;
            result = result.AddMinutes(config.lifeTimeMinutes);
            Debug.Log("Offer available to: " + result.ToString() + " now: " + System.DateTime.UtcNow);
            return result;
        }
    }

    public string ID
    {
        get { return config.ID; }
    }

    public bool IsActive(int currentLevel)
    {
        // Expires once UTC now reaches AvailableTo. The level range is checked separately, so an
        // offer can be inactive while still in time.
        if (System.DateTime.UtcNow.CompareTo(this.AvailableTo) >= 0)
            return false;

        if (currentLevel < config.startLevel)
            return false;

        if (currentLevel > config.finishLevel)
            return false;

        return true;
    }

    /// <summary>
    /// Returns the first variant whose interval includes moneySpent, falling back to the first
    /// variant; an empty list throws.
    /// </summary>
    public ShopItem GetShopItemByMoneySpent(int moneySpent)
    {
        {
            foreach (var item in config.shopItems)
            {
                if (item.userSpentMoney.Include(moneySpent))
                    return item.shopItem;
            }
        }
        return config.shopItems[0].shopItem;
    }
}

public class SpecialOffers
{
    private SpecialOffers(List<SpecialOfferConfig> offerConfigs)
    {
        this.OfferConfigs = offerConfigs;
    }

    public List<SpecialOfferConfig> OfferConfigs
    {
        get;
        private set;
    }

    private SpecialOffer CurrentOffer
    {
        get;
        set;
    }
    	
    public SpecialOffer GetActualOffer(Player player)
    {
        bool isNewOfferWasActivated = false;
        return GetActualOffer(player, out isNewOfferWasActivated);
    }

    /// <summary>
    /// The config matching the completed level count is compared with the current offer. With no
    /// current offer it is registered, even when null; a different id replaces it and restarts the
    /// timer; the same id keeps the old activation time. isNew is true only when an offer was
    /// registered.
    /// </summary>
    public SpecialOffer GetActualOffer(Player player, out bool isNew)
    {
        SpecialOfferConfig actualOfferConfig	= this.GetActualOffer(player.GameScenario.CompletedScenarioLevelsCount);
        if (CurrentOffer == null)
        {
            this.RegisterNewOffer(actualOfferConfig);
            isNew = CurrentOffer != null;
        }
        else if (actualOfferConfig != null && CurrentOffer.ID != actualOfferConfig.ID)
        {
            this.RegisterNewOffer(actualOfferConfig);
            isNew = CurrentOffer != null;
        }
        else
        {
            isNew = false;
        }
        
        // Only an offer that is both unexpired and within its level range is returned; otherwise
        // null.
        return CurrentOffer != null
               && CurrentOffer.IsActive(player.GameScenario.CompletedScenarioLevelsCount) 
               ? CurrentOffer : null;
    }

    private void RegisterNewOffer(SpecialOfferConfig offerConfig)
    {
        if (offerConfig != null)
        {
            CurrentOffer = new SpecialOffer(offerConfig);
            PlayerPrefs.SetString("Shop.SpecialOffers.Current.ID", CurrentOffer.ID);
            // Stored in the invariant culture's format, which Parse reads back below.
            PlayerPrefs.SetString("Shop.SpecialOffers.Current.ActivatedTime", CurrentOffer.ActivatedTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        else
        {
            CurrentOffer = null;
            PlayerPrefs.DeleteKey("Shop.SpecialOffers.Current.ID");
            PlayerPrefs.DeleteKey("Shop.SpecialOffers.Current.ActivatedTime");
        }
    }

    private SpecialOfferConfig GetOfferConfigById(string id)
    {
        foreach (var item in OfferConfigs)
        {
            if (item.ID == id)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Configs are scanned in list order, so the earlier of overlapping ranges wins. With A [0,5]
    /// and B [6,10], 7 completed levels select B.
    /// </summary>
    private SpecialOfferConfig GetActualOffer(int completedLevels)
    {
        foreach (var item in OfferConfigs)
        {
            if (item.startLevel <= completedLevels && item.finishLevel >= completedLevels)
                return item;
        }
        return null;
    }

    public static SpecialOffers LoadFromPrefs(List<SpecialOfferConfig> offerConfigs)
    {
        SpecialOffers result = new SpecialOffers(offerConfigs);
        const string KEY_ID = "Shop.SpecialOffers.Current.ID";
        if (PlayerPrefs.HasKey(KEY_ID))
        {
            string oldId = PlayerPrefs.GetString(KEY_ID);
            const string KEY_ACTIVATED = "Shop.SpecialOffers.Current.ActivatedTime";
            // A missing time key falls back to DateTime.MinValue, which makes the restored offer
            // count as expired.
            System.DateTime oldActivatedTime = System.DateTime.Parse(PlayerPrefs.GetString( KEY_ACTIVATED, System.DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture) ), System.Globalization.CultureInfo.InvariantCulture);
            SpecialOfferConfig oldConfig = result.GetOfferConfigById(oldId);
            // A saved id that matches no config leaves no current offer, so the next
            // GetActualOffer starts over from the matching config.
            if  (oldConfig != null)
            {
                result.CurrentOffer = new SpecialOffer(oldConfig, oldActivatedTime);
            }
        }
        return result;
    }
}
