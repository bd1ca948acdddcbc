// Stand-in for Flurry Analytics (Prime31 FlurryAndroid binding): records sessions and events in memory and logs them.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInTestMode, bool enableLogging)
    {
        FlurryStandIn.Sessions.Add(apiKey);
        Console.WriteLine("Flurry: session started with key " + apiKey);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Dictionary<string, string> copy = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
        FlurryStandIn.Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
        Console.WriteLine("Flurry: event " + eventName + " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}" + (isTimed ? " (timed)" : ""));
    }
}

public static class FlurryStandIn
{
    // Test-only: API keys of the started sessions, in order.
    public static readonly List<string> Sessions = new List<string>();
    // Test-only: logged events (name, parameters), in order.
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
}
