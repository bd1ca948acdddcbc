/*
 * Forwards each analytics event, with its parameters and timed flag, to FlurryAndroid.
 */
using System.Collections.Generic;

public class Analytics
{
	public static void LogEvent(string name, Dictionary<string, string> param, bool isTimed = false)
	{
		FlurryAndroid.logEvent(name, param, isTimed);
	}
}
