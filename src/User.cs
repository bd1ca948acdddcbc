using System;
using UnityEngine;

/// <summary>
/// Process-wide access point to the saved player and the play statistics.
/// </summary>
public static class User
{
    private static Player player;

    /// <summary>
    /// Created on first read, which can come from any Awake, so nothing depends on scene order.
    /// </summary>
    public static Player Player
    {
        get
        {
            if (player == null)
            {
                player = new Player();
            }
            return player;
        }
    }

    /// <summary>
    /// Playing time summed over focus sessions, real purchases and the first run date, kept in
    /// PlayerPrefs.
    /// </summary>
    public static class GameExperience
    {
        private const string TIME_SPENT_KEY = "User.GameExperience.TimeSpent";
        private const string PURCHASES_KEY = "User.GameExperience.NumberOfRealPurchases";
        private const string MONEY_SPENT_KEY = "User.GameExperience.MoneySpent";
        private const string FIRST_RUN_KEY = "User.GameExperience.FirstRunDate";

        private static bool sessionIsRunning;
        private static long sessionStartTicks;

        /// <summary>
        /// A start while a session runs is ignored (Awake and the first focus both start one).
        /// </summary>
        public static void StartSession()
        {
            if (sessionIsRunning)
                return;
            sessionIsRunning = true;
            sessionStartTicks = RalmeNex.SystemUptime.UptimeTicks;
            RalmeNex.Analytics.Analytics.StartSession();
        }

        public static void CloseSession()
        {
            if (!sessionIsRunning)
                return;
            TimeSpan sessionTime = RunningSessionTime;
            sessionIsRunning = false;
            PlayerPrefs.SetString(TIME_SPENT_KEY, (SavedTimeSpent + sessionTime).Ticks.ToString());
            PlayerPrefs.Save();
            RalmeNex.Analytics.Analytics.CloseSession(sessionTime);
        }

        /// <summary>
        /// Closed sessions plus the running one.
        /// </summary>
        public static TimeSpan TimeSpent
        {
            get
            {
                return SavedTimeSpent + RunningSessionTime;
            }
        }

        public static int NumberOfRealPurchases
        {
            get
            {
                return PlayerPrefs.GetInt(PURCHASES_KEY, 0);
            }
        }

        /// <summary>
        /// Whole dollars spent on real purchases.
        /// </summary>
        public static int MoneySpent
        {
            get
            {
                return PlayerPrefs.GetInt(MONEY_SPENT_KEY, 0);
            }
        }

        public static void LogRealPurchase(int usd)
        {
            PlayerPrefs.SetInt(PURCHASES_KEY, NumberOfRealPurchases + 1);
            PlayerPrefs.SetInt(MONEY_SPENT_KEY, MoneySpent + usd);
            PlayerPrefs.Save();
            // The caller gives no item id.
            RalmeNex.Analytics.Analytics.LogRealTransaction(string.Empty, usd);
        }

        /// <summary>
        /// Stored the first time it is read.
        /// </summary>
        public static DateTime FirstRunDate
        {
            get
            {
                long ticks;
                if (!long.TryParse(PlayerPrefs.GetString(FIRST_RUN_KEY, string.Empty), out ticks))
                {
                    ticks = DateTime.UtcNow.Ticks;
                    PlayerPrefs.SetString(FIRST_RUN_KEY, ticks.ToString());
                    PlayerPrefs.Save();
                }
                return new DateTime(ticks, DateTimeKind.Utc);
            }
        }

        private static TimeSpan SavedTimeSpent
        {
            get
            {
                long ticks;
                long.TryParse(PlayerPrefs.GetString(TIME_SPENT_KEY, "0"), out ticks);
                return new TimeSpan(ticks);
            }
        }

        private static TimeSpan RunningSessionTime
        {
            get
            {
                if (!sessionIsRunning)
                    return TimeSpan.Zero;
                return new TimeSpan(RalmeNex.SystemUptime.UptimeTicks - sessionStartTicks);
            }
        }
    }
}
