// Stand-in for Chartboost SDK (ChartboostSDK): ads are ready once cached; showing logs and records them; a rewarded video ends watched unless the viewer closes it early.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }

    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        public static bool hasInterstitial(CBLocation location)
        {
            return cached.Contains("interstitial " + location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return cached.Contains("rewarded video " + location);
        }

        /// <summary>
        /// Caching succeeds at once and never fails here, whereas the real SDK loads ads over the
        /// network asynchronously.
        /// </summary>
        public static void cacheInterstitial(CBLocation location)
        {
            cached.Add("interstitial " + location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            cached.Add("rewarded video " + location);
        }

        /// <summary>
        /// Shows only a cached ad, which is then used up.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            if (cached.Remove("interstitial " + location))
            {
                Show("interstitial " + location);
            }
            else
            {
                Console.WriteLine("Chartboost: no interstitial cached at " + location);
            }
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!cached.Remove("rewarded video " + location))
            {
                Console.WriteLine("Chartboost: no rewarded video cached at " + location);
                if (didFailToLoadRewardedVideo != null)
                {
                    didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                }
                return;
            }
            // Here the video plays and every callback fires before this method returns; the real
            // SDK plays the video asynchronously.
            Show("rewarded video " + location);
            if (ChartboostStandIn.CloseRewardedEarly || Environment.GetEnvironmentVariable("RALMENEX_REWARDED") == "closed")
            {
                Console.WriteLine("Chartboost: rewarded video closed early");
            }
            else if (didCompleteRewardedVideo != null)
            {
                // The reward is always 1 here, whereas the real SDK passes the configured reward
                // amount.
                didCompleteRewardedVideo(location, 1);
            }
            if (didDismissRewardedVideo != null)
            {
                didDismissRewardedVideo(location);
            }
        }

        static void Show(string ad)
        {
            ChartboostStandIn.Shown.Add(ad);
            Console.WriteLine("Chartboost: showing " + ad);
        }
    }

    public static class ChartboostStandIn
    {
        // Test-only: ads shown, in order ("interstitial Default", "rewarded video Default").
        public static readonly List<string> Shown = new List<string>();
        // Test-only: the viewer closes rewarded videos early (as does RALMENEX_REWARDED=closed).
        public static bool CloseRewardedEarly;
    }
}
