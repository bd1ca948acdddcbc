using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ChartboostSDK;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 7 (coin shop, top-up), 8 (real-money items, restore) and 9 (ads): screens driven as the host
/// drives them, model rules through the shop items and services the screens call.
/// </summary>
public class ShopAndAdsTests : GameTest
{
    public ShopAndAdsTests()
    {
        // GameTest nulls this initialised static (real purchases are recorded in it); a new process has it.
        typeof(RalmeNex.Analytics.Analytics).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new RalmeNex.Analytics.Data.AnalyticsData());
        // The stand-in store and ad viewers are process-wide: start from an unpaid store and watched videos.
        ClearPaid();
        SetVideosClosedEarly(false);
    }

    public override void Dispose()
    {
        ClearPaid();
        SetVideosClosedEarly(false);
        StoreStandIn.CataloguePath = null;
        if (RemoteConfigStandIn.Path != null)
        {
            // Later tests get the asset limits again.
            File.WriteAllText(RemoteConfigStandIn.Path, "{}");
            FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
            FirebaseRemoteConfig.ActivateFetched();
            RemoteConfigStandIn.Path = null;
        }
        base.Dispose();
    }

    static void ClearPaid()
    {
        FieldInfo paid = typeof(StoreStandIn).GetField("paid", BindingFlags.NonPublic | BindingFlags.Static);
        ((HashSet<string>)paid.GetValue(null)).Clear();
    }

    static void SetVideosClosedEarly(bool closed)
    {
        ChartboostStandIn.CloseRewardedEarly = closed;
        UnityAdsStandIn.CloseRewardedEarly = closed;
        AdMobStandIn.CloseRewardedEarly = closed;
    }

    static UINavigationController Nav()
    {
        return UnityEngine.Object.FindObjectOfType<UINavigationController>();
    }

    static T Screen<T>() where T : UIViewController
    {
        return Nav().GetComponentsInChildren<T>(true)[0];
    }

    // As the host starts: scene "Init" until the main menu is up, then Back over the start dialogs.
    static void StartToMainMenu()
    {
        Scenes.Register();
        SceneManager.LoadScene("Init");
        for (int i = 0; i < 900 && (Nav() == null || Nav().current == null); i++)
            Host.RunFrame();
        BackToMainMenu();
    }

    static void BackToMainMenu()
    {
        for (int i = 0; i < 10 && !(Nav().current is MainMenuViewController); i++)
        {
            Host.SetKeyDown(KeyCode.Escape);
            Host.RunFor(0.1f);
        }
        Assert.IsType<MainMenuViewController>(Nav().current);
    }

    // The host's "call <object> <method> [arg]".
    static void Call(string name, string method, object arg = null)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        if (arg != null)
            go.SendMessage(method, arg);
        else
            go.SendMessage(method);
        Host.RunFor(0.1f);
    }

    static int Coins
    {
        get { return Mathf.RoundToInt(User.Player.Wallet.Get(MoneyType.Coins).amount); }
    }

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
        GameScenario scenario = User.Player.GameScenario;
        scenario.Episodes[0].Levels[0].SetResult(true, 1000, 1);
        scenario.Update(User.Player.Inventory.Followers.Count);
        BackToMainMenu();
        User.Player.Wallet.Withdrawal(new Money(10, MoneyType.Coins));
        ConsumableItem bombs = User.Player.Inventory.GetConsumableItem(BallType.Bomb.ToString());

        Call("levelTableController", "OnLevelBtn", scenario.Episodes[0].Levels[1].ID);
        Call("Booster_Bomb", "OnBoosterClick");
        Assert.IsType<ConsumableViewController>(Nav().current);

        Call("shopItemController", "OnBuyBtnPressed");
        Assert.IsType<ShopViewController>(Nav().current);
        Assert.Equal(20, Coins);
        Assert.Equal(0, bombs.Count);

        int videos = RewardedVideos;
        Call("FreeShopItem_Free_Coins", "OnBuyBtnPressed");
        Assert.Equal(videos + 1, RewardedVideos);
        Assert.False(Screen<ShopViewController>().IsVisible);
        // 20 + 10 from the video - 25 for the retried booster purchase.
        Assert.Equal(5, Coins);
        Assert.Equal(3, bombs.Count);
        Assert.IsType<LevelDescriptionViewController>(Nav().current);
        Assert.True(bombs.Selected);
    }

    [Fact]
    public void CoinPurchase_ExactPriceBuys_TooFewCoinsGivesShortageAndChangesNothing()
    {
        ConsumableShopItem booster = Resources.Load<ConsumableShopItem>("Items/Booster_Bomb");
        ConsumableItem bombs = User.Player.Inventory.GetConsumableItem(BallType.Bomb.ToString());
        User.Player.Wallet.Withdrawal(new Money(5, MoneyType.Coins));
        Receipt receipt = null;

        booster.BeginBuy(User.Player, r => receipt = r);
        Assert.Equal(PurchaseStatus.OK, receipt.Status);
        Assert.Null(receipt.Shortage);
        Assert.Equal(0, Coins);
        Assert.Equal(3, bombs.Count);

        User.Player.Wallet.Deposit(new Money(7, MoneyType.Coins));
        booster.BeginBuy(User.Player, r => receipt = r);
        Assert.Equal(PurchaseStatus.Failed, receipt.Status);
        Assert.Equal(MoneyType.Coins, receipt.Shortage.currency);
        Assert.Equal(18f, receipt.Shortage.amount);
        Assert.Equal(25f, receipt.Price.amount);
        Assert.Equal(7, Coins);
        Assert.Equal(3, bombs.Count);
    }

    [Fact]
    public void RealMoneyItem_ShowsStorePrice_UnpaidPurchaseFailsAndLeavesWallet()
    {
        string catalogue = Path.Combine(dir, "store.json");
        File.WriteAllText(catalogue, "{\"products\":[{\"id\":\"com.ralmenex.coins.small\",\"price\":\"1.49\",\"currency\":\"USD\"}]}");
        StoreStandIn.CataloguePath = catalogue;
        StartToMainMenu();

        Call("walletController", "OnShopBtn");
        Assert.IsType<ShopViewController>(Nav().current);
        ShopItemController small = GameObject.Find("ShopItem_Wallet_Small").GetComponent<ShopItemController>();
        Assert.Equal("$1.49", small.priceView.amountText.text);
        Assert.True(small.buyButton.enabled);

        Call("ShopItem_Wallet_Small", "OnBuyBtnPressed");
        Assert.Equal(30, Coins);
        Assert.Equal(0, User.GameExperience.NumberOfRealPurchases);
        Assert.IsType<ShopViewController>(Nav().current);
    }

    [Fact]
    public void RealMoneyItem_PaidPurchase_GrantedOnceAndCounted()
    {
        StoreStandIn.SetPaid("com.ralmenex.coins.medium");
        StartToMainMenu();
        Call("walletController", "OnShopBtn");

        Call("ShopItem_Wallet_Medium", "OnBuyBtnPressed");
        Host.RunFor(0.5f);

        Assert.Equal(330, Coins);
        Assert.Equal(1, User.GameExperience.NumberOfRealPurchases);
        Assert.Equal(3, User.GameExperience.MoneySpent);
        Assert.IsType<ShopViewController>(Nav().current);
    }

    [Fact]
    public void NoAdsScreen_RestoreWithNothingPaidKeepsAds_PaidRestoreTurnsAdsOffAndCloses()
    {
        StartToMainMenu();
        NoAdsViewController noAds = Screen<NoAdsViewController>();
        Nav().Push(noAds);
        Host.RunFor(0.1f);

        Call("NoAdsViewController", "OnRestoreBtn");
        Assert.True(User.Player.Settings.Advertisement);
        Assert.Same(noAds, Nav().current);

        StoreStandIn.SetPaid("com.ralmenex.noads");
        Call("NoAdsViewController", "OnRestoreBtn");
        Assert.False(User.Player.Settings.Advertisement);
        Assert.IsType<MainMenuViewController>(Nav().current);
    }

    [Fact]
    public void RewardedVideo_WatchedGivesReward_ClosedEarlyIsCancelledWithout()
    {
        AdvService.Instance.CacheAdvertistment();
        ShopItem freeCoins = Resources.Load<ShopItem>("Items/Free_Coins");
        Receipt receipt = null;

        freeCoins.BeginBuy(User.Player, r => receipt = r);
        Assert.Equal(PurchaseStatus.OK, receipt.Status);
        Assert.Equal(40, Coins);
        Assert.False(AudioListener.pause);

        SetVideosClosedEarly(true);
        int videos = RewardedVideos;
        freeCoins.BeginBuy(User.Player, r => receipt = r);
        Assert.Equal(videos + 1, RewardedVideos);
        Assert.Equal(PurchaseStatus.Cancelled, receipt.Status);
        Assert.Equal(40, Coins);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void Interstitial_EveryNthTimeAfterEnoughLevels_RemoteLimits_NoneWithoutAds()
    {
        string values = Path.Combine(dir, "remote.json");
        RemoteConfigStandIn.Path = values;
        File.WriteAllText(values, "{}");
        RemoteConfig.Instance.FetchAsync();
        RemoteConfig.Instance.ActivateFetched();
        AdvService ads = AdvService.Instance;
        ads.CacheAdvertistment();
        int shown = Interstitials;

        // Asset limits: from 3 completed levels, one shown then 2 skipped.
        ads.ShowAds(2);
        Assert.Equal(shown, Interstitials);
        List<int> pattern = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            ads.ShowAds(3);
            pattern.Add(Interstitials - shown);
        }
        Assert.Equal(new List<int> { 1, 1, 1, 2 }, pattern);

        File.WriteAllText(values, "{\"InterstitialAdsLimits\":\"{\\\"skipInterstitialCount\\\":0,\\\"startFromCompletedLevelsCount\\\":5}\"}");
        RemoteConfig.Instance.FetchAsync();
        RemoteConfig.Instance.ActivateFetched();
        ads.ShowAds(4);
        Assert.Equal(shown + 2, Interstitials);
        ads.ShowAds(5);
        ads.ShowAds(5);
        Assert.Equal(shown + 4, Interstitials);

        User.Player.Settings.Advertisement = false;
        ads.ShowAds(5);
        Assert.Equal(shown + 4, Interstitials);
    }

    [Fact]
    public void SpecialOffer_ChosenByCompletedLevels_BundleByMoneySpent()
    {
        SpecialOffers offers = Shop.Instance.SpecialOffers;
        bool isNew;

        SpecialOffer offer = offers.GetActualOffer(User.Player, out isNew);
        Assert.Equal("Offer_Starter", offer.ID);
        Assert.True(isNew);
        Assert.Equal("Combo_Starter", offer.GetShopItemByMoneySpent(User.GameExperience.MoneySpent).ID);
        User.GameExperience.LogRealPurchase(3);
        Assert.Equal("Combo_Super", offer.GetShopItemByMoneySpent(User.GameExperience.MoneySpent).ID);

        foreach (Level level in User.Player.GameScenario.ScenarioLevels.GetRange(0, 6))
        {
            level.Unlock();
            level.SetResult(true, 1, 1);
        }
        offer = offers.GetActualOffer(User.Player, out isNew);
        Assert.Equal("Offer_Super", offer.ID);
        Assert.True(isNew);
        Assert.Same(offer, offers.GetActualOffer(User.Player, out isNew));
        Assert.False(isNew);
    }

    [Fact]
    public void SpecialOffer_ExpiredSavedOfferIsNotStartedAgain()
    {
        PlayerPrefs.SetString("Shop.SpecialOffers.Current.ID", "Offer_Starter");
        PlayerPrefs.SetString("Shop.SpecialOffers.Current.ActivatedTime", DateTime.UtcNow.AddHours(-3).ToString());

        Assert.Null(Shop.Instance.SpecialOffers.GetActualOffer(User.Player));
    }
}
