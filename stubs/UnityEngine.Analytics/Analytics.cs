// Stand-in for Unity Analytics (UnityEngine.Analytics): records custom events in memory and logs them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        /// <summary>
        /// This stub always records the event and returns Ok, unlike Unity, whose AnalyticsResult
        /// can also report failures such as analytics being disabled.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            UnityAnalyticsStandIn.Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
            Console.WriteLine("Unity Analytics: event " + customEventName + " {" + string.Join(", ", copy.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}");
            return AnalyticsResult.Ok;
        }
    }

    public static class UnityAnalyticsStandIn
    {
        // Test-only: custom events (name, data), in order.
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
    }
}
