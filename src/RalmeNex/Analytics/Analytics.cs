/*
 * Keeps one process-wide AnalyticsData in a static field and offers static logging calls that each
 * write straight into one of its sections, so every caller shares and changes the same record
 * until ToJSON turns it into a string. The calls that close or finish something act on the latest
 * entry of their list, so their start or open counterpart must have run first.
 */
using System;
using System.Collections.Generic;
using RalmeNex.Analytics.Data;
using UnityEngine;

namespace RalmeNex.Analytics
{

    //https://stackoverflow.com/questions/35141051/how-to-save-and-load-json-structure-without-deserializing-it-into-a-c-sharp-obje

    public class Analytics
    {
        /// <summary>
        /// Created once when the class is first used and never reassigned here; Data hands out this
        /// live instance, not a copy.
        /// </summary>
        private static AnalyticsData data = new AnalyticsData();

        public static AnalyticsData Data { get { return data; } }

        /// <summary>
        /// Serializes with Json.NET, which also writes the property-based sections and the dates.
        /// </summary>
        public static string ToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(Data);
        }

        public static void LogTechnicalData(string version, string platform, string device)
        {
            Data.Technical.Version = version;
            Data.Technical.Platform = platform;
            Data.Technical.Device = device;
        }

        public static void StartSession()
        {            
            Data.Sessions.RegisterSession();
        }

        public static void CloseSession(TimeSpan playTime)
        {
            // Stamps the most recent session; without an earlier StartSession the list is empty
            // and indexing Count - 1 throws ArgumentOutOfRangeException.
            Data.Sessions.CloseSession(playTime);
        }

        public static void LogUserInfo(UserGender gender, DateTime birthDate, string language, string location, string locationCoordinates)
        {
            Data.User.Gender = gender;
            Data.User.BirthDate = birthDate;
            Data.User.Language = language;
            Data.User.Location = location;
            Data.User.LocationCoordinates = locationCoordinates;
        }

        public static void LogUserGender(UserGender gender)
        {
            Data.User.Gender = gender;
        }

        public static void LogUserBirthDate(DateTime birthDate)
        {
            Data.User.BirthDate = birthDate;
        }

        public static void LogUserLanguage(string language)
        {
            Data.User.Language = language;
        }

        public static void LogUserLocation(string location, string coordinates)
        {
            Data.User.Location = location;
            Data.User.LocationCoordinates = coordinates;
        }

        //UIFlow

        public static void LogScreenOpened(string id)
        {
            Data.UIFlow.RegisterScreenOpened(id);
        }

        public static void LogScreenClosed()
        {
            // Closes whichever screen was opened last, not one chosen by id: opening A, then B,
            // then closing twice stamps B both times and leaves A open.
            Data.UIFlow.RegisterScreenClosed();
        }

        public static void LogLevelAvailable(string levelId)
        {
            Data.LevelProgression.RegisterLevelAvailable(levelId);
        }

        public static void LogLevelStarted(string levelId)
        {
            Data.LevelProgression.RegisterLevelStarted(levelId);
        }

        public static void LogLevelFinished(TimeSpan playTime, int steps, int scores, int rating, List<float> tasksProgress)
        {
            // Finishes the most recently started level; tasksProgress is kept by reference, so
            // later changes the caller makes to that list show up in the stored record.
            Data.LevelProgression.RegisterLevelFinished(playTime, steps, scores, rating, tasksProgress);
        }

        public static void LogVirtualTransaction(string itemId, int price)
        {
            Data.VirtualPurchases.RegisterTransaction(itemId, price);
        }

        public static void LogRealTransaction(string itemId, int priceInUSD)
        {
            Data.RealPurchases.RegisterTransaction(itemId, priceInUSD);
        }

        public static void LogItemUse(string itemId)
        {
            Data.ItemsUsed.RegisterItemUsed(itemId);
        }
    }
}
