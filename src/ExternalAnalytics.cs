/*
 * Sends game events to both Unity Analytics and Firebase Analytics through static methods. Most
 * public methods build a dictionary for Unity's CustomEvent and a matching Parameter list for
 * Firebase, then call the private LogUnityEvent and LogFireBaseEvent overloads. Firebase
 * parameters get 1 or 0 where Unity gets a bool. Several level and episode events add the id to
 * the Firebase event name, which gives one Firebase event per level or episode; the Unity name
 * stays fixed and carries the id as a parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Firebase.Analytics;
using Parameter = Firebase.Analytics.Parameter;

public class ExternalAnalytics
{
	/// <summary>
	/// Unity gets a StartGame event with the version, while Firebase gets only its predefined
	/// app-open event, without the version.
	/// </summary>
	public static void LogAppOpen(int version)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("Version", version);
		LogUnityEvent ("StartGame", data);
		LogFireBaseEvent (FirebaseAnalytics.EventAppOpen);
	}

	/// <summary>
	/// Both services receive the float value unchanged, with Firebase using its standard value and
	/// currency-name parameters.
	/// </summary>
	public static void LogEventEarnVirtualCurrency(string currency, float value)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("Currency", currency);
		data.Add ("Value", value);
		LogUnityEvent ("EarnVirtualCurrency", data);
		LogFireBaseEvent (FirebaseAnalytics.EventEarnVirtualCurrency, 
			new Parameter(FirebaseAnalytics.ParameterValue, value),
			new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency)
		);
	}
	/// <summary>
	/// The network name goes only to Unity; the Firebase login event has no parameters.
	/// </summary>
	public static void LogEventLogin(string network)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("Network", network);
		LogUnityEvent ("SocialLogin", data);
		LogFireBaseEvent (FirebaseAnalytics.EventLogin);
	}

    /// <summary>
    /// Both services get the value cut down to an int, so 2.9 is sent as 2.
    /// </summary>
    public static void LogEventSpendVirtualCurrency(string itemName, string currency, float value)
    {
        var data = new Dictionary<string, object>();
        data.Add("Item", itemName);
        data.Add("Currency", currency);
        data.Add("Value", (int)value);
        LogUnityEvent("SpendVirtualCurrency", data);
        LogFireBaseEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency),
            new Parameter(FirebaseAnalytics.ParameterValue, (int)value)
        );
    }

    /// <summary>
    /// The Unity dictionary reads hours and completed levels from the User state and rounds total
    /// hours to the nearest int (3.6 becomes 4). Firebase uses the hoursSpentInGame and
    /// completedLevels arguments instead. isFirstTime picks the event name FirstRealPurchase or
    /// RealPurchase for both services.
    /// </summary>
    public static void LogEventPurchase(string itemName, int hoursSpentInGame, int completedLevels, bool isFirstTime)
    {
        var data = new Dictionary<string, object>();
        data.Add("Item", itemName);
        data.Add("HoursSpentInGame", UnityEngine.Mathf.RoundToInt((float)User.GameExperience.TimeSpent.TotalHours));
        data.Add("NumberOfCompletedLevels", User.Player.GameScenario.CompletedScenarioLevelsCount);
        LogUnityEvent(isFirstTime ? "FirstRealPurchase" : "RealPurchase", data);
        LogFireBaseEvent(isFirstTime ? "FirstRealPurchase" : "RealPurchase", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter("HoursSpentInGame", hoursSpentInGame),
            new Parameter("NumberOfCompletedLevels", completedLevels)
        );
    }

    /// <summary>
    /// Neither tutorial event carries parameters; each is also written to the Unity console.
    /// </summary>
    public static void LogEventTutorialBegin()
    {
        UnityEngine.Debug.Log("TutorialBegin");
        LogUnityEvent("TutorialBegin");
        LogFireBaseEvent(FirebaseAnalytics.EventTutorialBegin);
    }

    public static void LogEventTutorialComplete()
    {
        UnityEngine.Debug.Log("TutorialComplete"); 
        LogUnityEvent("TutorialComplete");
        LogFireBaseEvent(FirebaseAnalytics.EventTutorialComplete);
    }

    /// <summary>
    /// Firebase gets the level id added to the event name, so level 5 gives LevelStarted_5, and the
    /// bool becomes 1 or 0. Unity keeps the name LevelStarted and the plain bool.
    /// </summary>
    public static void LogLevelStarted(string levelId, int attempts, bool wasCompleted)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("LevelId", levelId);
		data.Add ("Attempts", attempts);
		data.Add ("WasCompleted", wasCompleted);
		LogUnityEvent ("LevelStarted", data);
		LogFireBaseEvent ("LevelStarted_" + levelId, 
			new Parameter("LevelId", levelId),
			new Parameter("Attempts", attempts),
			new Parameter("WasCompleted", wasCompleted ? 1: 0)
		);
	}

	/// <summary>
	/// Unlike LevelStarted, the Firebase name stays GiveUp with no id suffix.
	/// </summary>
	public static void LogGiveUp(string levelId, int attempts, bool wasCompleted)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("LevelId", levelId);
		data.Add ("Attempts", attempts);
		data.Add ("WasCompleted", wasCompleted);
		LogUnityEvent ("GiveUp", data);
		LogFireBaseEvent ("GiveUp", 
			new Parameter("LevelId", levelId),
			new Parameter("Attempts", attempts),
			new Parameter("WasCompleted", wasCompleted ? 1: 0)
		);
	}

	/// <summary>
	/// Each completion produces two Firebase events. The score goes only to Firebase's standard
	/// post-score event, with the level id as its level parameter; the Unity event and the
	/// per-level Firebase event leave it out.
	/// </summary>
	public static void LogLevelComplete(string levelId, int rating, int score, int wins, int attempts)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("LevelId", levelId);
		data.Add ("Rating", rating);
		data.Add ("Wins", wins);
		data.Add ("Attempts", attempts);
		LogUnityEvent ("LevelCompleted", data);

		LogFireBaseEvent ("LevelCompleted_" + levelId, 
			new Parameter ("LevelId", levelId),
			new Parameter ("Rating", rating),
			new Parameter ("Wins", wins),
			new Parameter ("Attempts", attempts)
		);

        LogFireBaseEvent(FirebaseAnalytics.EventPostScore,
            new Parameter(FirebaseAnalytics.ParameterScore, score),
            new Parameter(FirebaseAnalytics.ParameterLevel, levelId)
            );
    }

	/// <summary>
	/// Same shape as LogLevelComplete without the score event.
	/// </summary>
	public static void LogLevelFailed(string levelId, int rating, int wins, int attempts)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("LevelId", levelId);
		data.Add ("Rating", rating);
		data.Add ("Wins", wins);
		data.Add ("Attempts", attempts);
		LogUnityEvent ("LevelFailed", data);

		LogFireBaseEvent ("LevelFailed_" + levelId, 
			new Parameter ("LevelId", levelId),
			new Parameter ("Rating", rating),
			new Parameter ("Wins", wins),
			new Parameter ("Attempts", attempts)
		);
	}

	/// <summary>
	/// LevelFinished keeps a fixed name in both services, and the id travels only as a parameter.
	/// </summary>
	public static void LogLevelFinished(string levelId)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("LevelId", levelId);
		LogUnityEvent ("LevelFinished", data);

		LogFireBaseEvent ("LevelFinished", 
			new Parameter("LevelId", levelId)
		);
	}

	/// <summary>
	/// The Firebase name gets the numeric episode id added, so episode 3 gives EpisodeUnlocked_3.
	/// </summary>
	public static void LogEpisodeUnlocked(int episodeId, int followersCount)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("EpisodeId", episodeId);
		data.Add ("Followers", followersCount);
		LogUnityEvent ("EpisodeUnlocked", data);

		LogFireBaseEvent ("EpisodeUnlocked_" + episodeId, 
			new Parameter("EpisodeId", episodeId),
			new Parameter("Followers", followersCount)
		);
	}


	public static void LogEpisodeAvailable(int episodeId, int followersCount)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("EpisodeId", episodeId);
		data.Add ("Followers", followersCount);
		LogUnityEvent ("EpisodeAvailable", data);

		LogFireBaseEvent ("EpisodeAvailable_" + episodeId, 
			new Parameter("EpisodeId", episodeId),
			new Parameter("Followers", followersCount)
		);
	}

	/// <summary>
	/// The follower count uses the key NumberOfFollowers for Unity but Followers for Firebase;
	/// RateStars and RateUsButtonPressed do the same.
	/// </summary>
	public static void LogShowRateUsScreen(int completedLevels, int followersCount)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("NumberOfCompletedLevels", completedLevels);
		data.Add ("NumberOfFollowers", followersCount);
		LogUnityEvent ("OpenRateUsScreen", data);

		LogFireBaseEvent ("OpenRateUsScreen", 
			new Parameter("NumberOfCompletedLevels", completedLevels),
			new Parameter("Followers", followersCount)
		);
	}

	public static void LogRateStars(int starsCount, int completedLevels, int followersCount)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("StarsCount", starsCount);
		data.Add ("NumberOfCompletedLevels", completedLevels);
		data.Add ("NumberOfFollowers", followersCount);
		LogUnityEvent ("RateStars", data);

		LogFireBaseEvent ("RateStars", 
			new Parameter("StarsCount", starsCount),
			new Parameter("NumberOfCompletedLevels", completedLevels),
			new Parameter("Followers", followersCount)
		);
	}

	public static void LogRateUsButtonPressed(int completedLevels, int followersCount)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("NumberOfCompletedLevels", completedLevels);
		data.Add ("NumberOfFollowers", followersCount);
		LogUnityEvent ("RateUsButtonPressed", data);

		LogFireBaseEvent ("RateUsButtonPressed", 
			new Parameter("NumberOfCompletedLevels", completedLevels),
			new Parameter("Followers", followersCount)
		);
	}

	/// <summary>
	/// Only the Firebase copy turns levelWasCompleted into 1 or 0.
	/// </summary>
	public static void LogBoosterActivated(string itemId, string levelId, bool levelWasCompleted)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("ItemID", itemId);
		data.Add ("Level", levelId);
		data.Add ("LevelWasCompleted", levelWasCompleted);
		LogUnityEvent ("BoosterActivated", data);

		LogFireBaseEvent ("BoosterActivated", 
			new Parameter("ItemID", itemId),
			new Parameter("Level", levelId),
			new Parameter("LevelWasCompleted", levelWasCompleted ? 1: 0)
		);
	}

	/// <summary>
	/// Writes only to the Unity console; neither analytics service is called.
	/// </summary>
	public static void LogCurrentScreen(string screenName, string screenClass)
	{
		UnityEngine.Debug.Log (string.Format("Log screen with name: {0} and className: {1}", screenName, screenClass));
	}

	public static void EventViewItem()
	{
	}

	public static void EventViewItemList()
	{
	}

	static void LogFireBaseEvent(string name)
	{
		FirebaseAnalytics.LogEvent (name);
	}

	/// <summary>
	/// params lets callers list Parameter objects inline, and they are passed on as one array.
	/// </summary>
	static void LogFireBaseEvent(string name, params Parameter[] parameters)
	{
		FirebaseAnalytics.LogEvent (name, parameters);
	}

	static void LogUnityEvent(string name)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (name);
	}

	static void LogUnityEvent(string name, Dictionary<string, object> param)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (name, param);
	}

	/// <summary>
	/// The key here is completedLevels, in lower camel case, unlike the other events' keys.
	/// </summary>
	public static void LogNoMoreShots(int completedLevels)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("completedLevels", completedLevels);
		LogUnityEvent ("NoMoreShots", data);

		LogFireBaseEvent ("NoMoreShots", 
			new Parameter("completedLevels", completedLevels)
		);
	}
}
