// Stand-in for Flurry Analytics (Prime31 FlurryAndroid binding): records sessions in memory and logs sessions and events.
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
        IEnumerable<string> values = parameters == null ? new string[0] : parameters.Select(p => p.Key + "=" + p.Value);
        Console.WriteLine("Flurry: event " + eventName + " {" + string.Join(", ", values) + "}" + (isTimed ? " (timed)" : ""));
    }
}

public static class FlurryStandIn
{
    // Test-only: API keys of the started sessions, in order.
    public static readonly List<string> Sessions = new List<string>();
}
