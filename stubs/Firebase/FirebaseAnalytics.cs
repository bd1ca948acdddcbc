// Stand-in for Firebase Analytics (Firebase.Analytics): records events in memory and logs them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (Parameter parameter in parameters ?? new Parameter[0])
            {
                values[parameter.name] = parameter.value;
            }
            // Unlike Firebase, which queues events for upload, the event only goes to this list
            // and the console, so nothing leaves the process.
            FirebaseAnalyticsStandIn.Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, values));
            Console.WriteLine("Firebase Analytics: event " + name + " {" + string.Join(", ", values.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}");
        }
    }

    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalyticsStandIn
    {
        // Test-only: logged events (name, parameters as string/long/double), in order.
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
    }
}
