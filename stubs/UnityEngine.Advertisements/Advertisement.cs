// Stand-in for Unity Ads (UnityEngine.Advertisements): placements are ready; showing logs and records the ad; a video ends Finished unless the viewer closes it early (Skipped).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            UnityAdsStandIn.Shown.Add(placementId);
            bool closed = UnityAdsStandIn.CloseRewardedEarly || Environment.GetEnvironmentVariable("RALMENEX_REWARDED") == "closed";
            ShowResult result = closed ? ShowResult.Skipped : ShowResult.Finished;
            Console.WriteLine("Unity Ads: showing " + placementId + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }

    public static class UnityAdsStandIn
    {
        // Test-only: placement ids shown, in order.
        public static readonly List<string> Shown = new List<string>();
        // Test-only: the viewer closes videos early, giving Skipped (as does RALMENEX_REWARDED=closed).
        public static bool CloseRewardedEarly;
    }
}
