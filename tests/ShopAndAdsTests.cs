using System;
using System.Collections.Generic;
using System.IO;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The coin shop and top-up, real-money items and restore, and ads: screens driven as the host
/// drives them, model rules through the shop items and services the screens call.
/// </summary>
public class ShopAndAdsTests : GameTest
{
    /// <summary>
    /// The three networks are added together, so one video from whichever network plays raises the
    /// total by one.
    /// </summary>
    static int AdsShown(string admob, string chartboost, string unity)
    {
        return AdMobStandIn.Shown.FindAll(x => x.StartsWith(admob)).Count
            + ChartboostStandIn.Shown.FindAll(x => x.StartsWith(chartboost)).Count
            + UnityAdsStandIn.Shown.FindAll(x => x == unity).Count;
    }

    static int Interstitials
    {
        get { return AdsShown("interstitial", "interstitial", "video"); }
    }

    static int RewardedVideos
    {
        get { return AdsShown("rewarded video", "rewarded video", "rewardedVideo"); }
    }

    [Fact]
    public void TopUp_BoosterWithTooFewCoins_FreeVideoFillsWallet_PurchaseRetried()
    {
        StartToMainMenu();
        Call("CompleteAllLevels", "CompleteLastEpisodeLevel");
        ToMainMenu();
        // Leaves 15 coins, as asserted below, which is too few for the bomb booster.
        User.Player.Wallet.Withdrawal(new Money(15, MoneyType.Coins));
        ConsumableItem bombs = User.Player.Inventory.GetConsumableItem(BallType.Bomb.ToString());

        Call("levelTableController", "OnLevelBtn", "Level_1_2");
        Assert.True(TapButton("Booster_Bomb"));
        Assert.Equal("x3", Assert.IsType<ConsumableViewController>(Current).countText.text);

        // With too few coins, buying opens the shop instead of charging, and no bombs are added.
        Assert.True(TapButton("shopItemController/buyButton"));
        Assert.IsType<ShopViewController>(Current);
        Assert.Equal(15, Coins);
        Assert.Equal(0, bombs.Count);

        int videos = RewardedVideos;
        using (ConsoleLog log = new ConsoleLog())
        {
            // The free coins item plays a rewarded video, and no error may be logged while it
            // runs.
            Assert.True(TapButton("FreeShopItem_Free_Coins/buyButton"));
            Assert.DoesNotContain("Error", log.Text);
        }
        Assert.Equal(videos + 1, RewardedVideos);
        // Audio is unpaused after the video, and the shop closes by itself.
        Assert.False(AudioListener.pause);
        Assert.False(Screen<ShopViewController>().IsVisible);
        // 15 + 10 from the video: exactly the price of the retried booster purchase.
        Assert.Equal(0, Coins);
        Assert.Equal(3, bombs.Count);
        Assert.IsType<LevelDescriptionViewController>(Current);
        // The retried purchase adds 3 bombs and leaves the booster selected on the briefing.
        Assert.True(bombs.Selected);
    }

    [Fact]
    public void RealMoneyItem_ShowsStorePrice_UnpaidPurchaseFailsAndLeavesWallet()
    {
        string catalogue = Path.Combine(dir, "store.json");
        // The catalogue gives the small wallet a USD price of 1.49, shown as "$1.49".
        File.WriteAllText(catalogue, "{\"products\":[{\"id\":\"com.ralmenex.coins.small\",\"price\":\"1.49\",\"currency\":\"USD\"}]}");
        StoreStandIn.CataloguePath = catalogue;
        StartToMainMenu();

        Call("walletController", "OnShopBtn");
        Assert.IsType<ShopViewController>(Current);
        ShopItemController small = GameObject.Find("ShopItem_Wallet_Small").GetComponent<ShopItemController>();
        Assert.Equal("$1.49", small.priceView.amountText.text);
        Assert.True(small.buyButton.enabled);

        // The product is not marked paid, so the purchase fails: coins stay at 30 and no real
        // purchase is counted.
        Assert.True(TapButton("ShopItem_Wallet_Small/buyButton"));
        Assert.Equal(30, Coins);
        Assert.Equal(0, User.GameExperience.NumberOfRealPurchases);
        Assert.IsType<ShopViewController>(Current);
    }

    [Fact]
    public void RealMoneyItem_PaidPurchase_GrantedOnceAndCounted()
    {
        StoreStandIn.SetPaid("com.ralmenex.coins.medium");
        StartToMainMenu();
        Call("walletController", "OnShopBtn");

        Assert.True(TapButton("ShopItem_Wallet_Medium/buyButton"));
        Host.RunFor(0.5f);

        // The 30 starting coins plus 300 from the medium wallet give 330, and MoneySpent becomes
        // 3.
        Assert.Equal(330, Coins);
        Assert.Equal(1, User.GameExperience.NumberOfRealPurchases);
        Assert.Equal(3, User.GameExperience.MoneySpent);
        Assert.IsType<ShopViewController>(Current);
    }

    [Fact]
    public void NoAdsScreen_UnpaidBuyAndRestoreKeepAds_PaidRestoreTurnsAdsOffAndCloses()
    {
        StartToMainMenu();
        Assert.True(TapButton("noAdsBtn"));
        NoAdsViewController noAds = Assert.IsType<NoAdsViewController>(Current);
        Assert.Equal("$0.99", noAds.shopItemController.priceView.amountText.text);

        // Neither the unpaid buy nor restore turns ads off, and the screen stays open until
        // restore finds the paid product.
        Assert.True(TapButton("shopItemController/buyButton"));
        Assert.True(TapButton("restoreBtn"));
        Assert.True(User.Player.Settings.Advertisement);
        Assert.Same(noAds, Current);

        StoreStandIn.SetPaid("com.ralmenex.noads");
        Assert.True(TapButton("restoreBtn"));
        Assert.False(User.Player.Settings.Advertisement);
        Assert.IsType<MainMenuViewController>(Current);
    }

    [Fact]
    public void RewardedVideo_ClosedEarly_IsCancelledWithoutReward()
    {
        // Ads are cached before buying so that a rewarded video can play.
        AdvService.Instance.CacheAdvertistment();
        ShopItem freeCoins = Resources.Load<ShopItem>("Items/Free_Coins");
        Receipt receipt = null;
        // All three networks close rewarded videos early, so the result holds whichever one plays.
        ChartboostStandIn.CloseRewardedEarly = UnityAdsStandIn.CloseRewardedEarly = AdMobStandIn.CloseRewardedEarly = true;

        freeCoins.BeginBuy(User.Player, r => receipt = r);
        Assert.Equal(1, RewardedVideos);
        // The early close cancels the receipt, and coins stay at 30.
        Assert.Equal(PurchaseStatus.Cancelled, receipt.Status);
        Assert.Equal(30, Coins);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void Interstitial_EveryNthTimeAfterEnoughLevels_NoneWithoutAds()
    {
        AdvService ads = AdvService.Instance;
        ads.CacheAdvertistment();
        int shown = Interstitials;

        // Asset limits: from 3 completed levels, one shown then 2 skipped.
        ads.ShowAds(2);
        // With 2 completed levels, below the threshold of 3, nothing is shown.
        Assert.Equal(shown, Interstitials);
        List<int> pattern = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            ads.ShowAds(3);
            pattern.Add(Interstitials - shown);
        }
        // The counts add up over the loop: the first call shows one, the next two are skipped, and
        // the fourth shows the second.
        Assert.Equal(new List<int> { 1, 1, 1, 2 }, pattern);

        // With ads on, the third of these would show one.
        User.Player.Settings.Advertisement = false;
        for (int i = 0; i < 3; i++)
            ads.ShowAds(5);
        // The total stays at the two from the loop, so no interstitial is shown with ads off.
        Assert.Equal(shown + 2, Interstitials);
    }

    [Fact]
    public void SpecialOffer_ChosenByCompletedLevels_BundleByMoneySpent()
    {
        SpecialOffers offers = Shop.Instance.SpecialOffers;
        bool isNew;

        SpecialOffer offer = offers.GetActualOffer(User.Player, out isNew);
        Assert.Equal("Offer_Starter", offer.ID);
        Assert.True(isNew);
        // With no levels and no spending, the starter offer is chosen and new, with the starter
        // bundle.
        Assert.Equal("Combo_Starter", offer.GetShopItemByMoneySpent(User.GameExperience.MoneySpent).ID);
        User.GameExperience.LogRealPurchase(3);
        // A 3 USD purchase moves the same offer to the super bundle.
        Assert.Equal("Combo_Super", offer.GetShopItemByMoneySpent(User.GameExperience.MoneySpent).ID);

        foreach (Level level in User.Player.GameScenario.ScenarioLevels.GetRange(0, 6))
        {
            level.Unlock();
            level.SetResult(true, 1, 1);
        }
        offer = offers.GetActualOffer(User.Player, out isNew);
        Assert.Equal("Offer_Super", offer.ID);
        Assert.True(isNew);
        // Asking again returns the same offer object, no longer marked new.
        Assert.Same(offer, offers.GetActualOffer(User.Player, out isNew));
        Assert.False(isNew);
    }

    [Fact]
    public void SpecialOffer_ExpiredSavedOfferIsNotStartedAgain()
    {
        PlayerPrefs.SetString("Shop.SpecialOffers.Current.ID", "Offer_Starter");
        // Saves the starter offer as activated three hours ago, using the shop's PlayerPrefs keys
        // and an invariant-culture time.
        PlayerPrefs.SetString("Shop.SpecialOffers.Current.ActivatedTime", DateTime.UtcNow.AddHours(-3).ToString(System.Globalization.CultureInfo.InvariantCulture));

        Assert.Null(Shop.Instance.SpecialOffers.GetActualOffer(User.Player));
    }
}
