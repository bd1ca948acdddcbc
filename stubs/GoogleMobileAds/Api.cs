// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): an ad is ready once loaded; showing logs and records it; a rewarded video ends rewarded unless the viewer closes it early.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows only a loaded ad, which is then used up.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                Console.WriteLine("AdMob: interstitial " + adUnitId + " not loaded");
                return;
            }
            loaded = false;
            AdMobStandIn.Shown.Add("interstitial " + adUnitId);
            Console.WriteLine("AdMob: showing interstitial " + adUnitId);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        string loadedUnitId;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loadedUnitId = adUnitId;
        }

        public void Show()
        {
            if (loadedUnitId == null)
            {
                Console.WriteLine("AdMob: no rewarded video loaded");
                return;
            }
            string unit = loadedUnitId;
            loadedUnitId = null;
            AdMobStandIn.Shown.Add("rewarded video " + unit);
            Console.WriteLine("AdMob: showing rewarded video " + unit);
            bool closedEarly = AdMobStandIn.CloseRewardedEarly || Environment.GetEnvironmentVariable("RALMENEX_REWARDED") == "closed";
            if (!closedEarly && OnAdRewarded != null)
            {
                OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }

    public static class AdMobStandIn
    {
        // Test-only: ads shown, in order ("interstitial <unit id>", "rewarded video <unit id>").
        public static readonly List<string> Shown = new List<string>();
        // Test-only: the viewer closes rewarded videos early (as does RALMENEX_REWARDED=closed).
        public static bool CloseRewardedEarly;
    }
}
