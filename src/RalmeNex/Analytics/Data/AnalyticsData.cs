/*
 * Defines the record tree behind the analytics: a root object that builds every section in its
 * constructor, and sections that append time-stamped entries to lists. Each entry takes
 * DateTime.UtcNow when it is constructed. The section methods that close or finish something stamp
 * the last entry of their list instead of searching for one. Nothing here removes entries, so the
 * lists grow for as long as the shared root lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalmeNex.Analytics.Data
{
    [Serializable]
    public class AnalyticsData
    {
        /// <summary>
        /// The property sections have private setters and cannot be replaced from outside, while
        /// Sessions and User are public fields that callers can reassign.
        /// </summary>
        public TechnicalData Technical { get; private set; }
        public SessionsData Sessions;
        public UserData User;
        public UIFlowData UIFlow { get; private set; }
        public LevelProgressionData LevelProgression { get; private set; }
        public VirtualPurchasesData VirtualPurchases { get; private set; }
        public RealPurchasesData RealPurchases { get; private set; }
        public ItemsUsingData ItemsUsed { get; private set; }

        /// <summary>
        /// Builds every section up front, so none is null after construction and the logging calls
        /// can write into them without checks.
        /// </summary>
        public AnalyticsData()
        {
            Technical = new TechnicalData();
            Sessions = new SessionsData();
            User = new UserData();
            UIFlow = new UIFlowData();
            LevelProgression = new LevelProgressionData();
            VirtualPurchases = new VirtualPurchasesData();
            RealPurchases = new RealPurchasesData();
            ItemsUsed = new ItemsUsingData();
        }
    }

    public class TechnicalData
    {
        public TechnicalData() { }
        public String Version { get; set; }
        public String Platform { get; set; }
        public String Device { get; set; }
    }

    [Serializable]
    public class UserData
    {
        public UserGender Gender;
        /// <summary>
        /// Stays default(DateTime), DateTime.MinValue, until a birth date is logged.
        /// </summary>
        public DateTime BirthDate;

        public string Test { get; set; }

        public String Language;
        public String Location;
        public String LocationCoordinates;

        public UserData()
        {
            Test = "wow test";
        }
    }

    [Serializable]
    public class SessionsData
    {
        [Serializable]
        public class Session
        {
            public DateTime StartDate;
            public DateTime CloseDate;
            public TimeSpan PlayTime;

            /// <summary>
            /// Stamps the start in UTC at creation; CloseDate stays DateTime.MinValue until
            /// CloseSession runs.
            /// </summary>
            public Session()
            {
                StartDate = DateTime.UtcNow;
            }

            /// <summary>
            /// PlayTime is stored as passed in, not computed from StartDate and CloseDate, so it
            /// can differ from the span between the two stamps.
            /// </summary>
            public void CloseSession(TimeSpan gameTime)
            {
                CloseDate = DateTime.UtcNow;
                PlayTime = gameTime;
            }
        }

        public List<Session> Sessions;

        public SessionsData()
        {
            Sessions = new List<Session>();
        }

        public void RegisterSession()
        {
            Sessions.Add(new Session());
        }

        /// <summary>
        /// Acts on the last registered session only; a second call overwrites that session's
        /// CloseDate and PlayTime, and an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public void CloseSession(TimeSpan playTime)
        {
            Sessions[Sessions.Count - 1].CloseSession(playTime);
        }
    }

    public class UIFlowData
    {
        [SerializeField]
        public List<Screen> Screens;

        public UIFlowData()
        {
            Screens = new List<Screen>();
        }

        public void RegisterScreenOpened(string id)
        {
            Screens.Add(new Screen(id));
        }

        public void RegisterScreenClosed()
        {
            // Always stamps the last entry whatever its id; with an empty list this throws
            // ArgumentOutOfRangeException.
            Screens[Screens.Count - 1].Close();
        }

        public class Screen
        {
            [SerializeField]
            public String Id { get; private set; }

            [SerializeField]
            public DateTime OpenDate { get; private set; }

            [SerializeField]
            public DateTime CloseDate { get; private set; }

            /// <summary>
            /// Id and OpenDate are fixed here; CloseDate is the only value that changes later and
            /// is DateTime.MinValue until Close runs.
            /// </summary>
            public Screen(string id)
            {
                Id = id;
                OpenDate = DateTime.UtcNow;
            }

            public void Close()
            {
                CloseDate = DateTime.UtcNow;
            }
        }
    }

    public class LevelProgressionData
    {
        public LevelProgressionData()
        {
            LevelSessions = new List<LevelSession>();
            LevelOpens = new List<LevelOpen>();
        }

        /// <summary>
        /// One entry per RegisterLevelAvailable call; the same id logged twice gives two entries.
        /// </summary>
        [SerializeField]
        public List<LevelOpen> LevelOpens { get; private set; }

        [SerializeField]
        public List<LevelSession> LevelSessions { get; private set; }

        public void RegisterLevelStarted(String id)
        {
            LevelSessions.Add(new LevelSession(id));
        }

        public void RegisterLevelFinished(TimeSpan playTime, int steps, int scores, int rating, List<float> tasksProgress)
        {
            // Finishes the last started level regardless of id; an empty list throws, and a second
            // call overwrites the first results.
            LevelSessions[LevelSessions.Count - 1].FinishLevel(playTime, steps, scores, rating, tasksProgress);
        }

        public void RegisterLevelAvailable(String id)
        {
            LevelOpens.Add(new LevelOpen(id));
        }

        public class LevelSession
        {
            [SerializeField]
            public String LevelId { get; private set; }

            [SerializeField]
            public DateTime StartDate { get; private set; }

            [SerializeField]
            public TimeSpan PlayTime { get; private set; }

            [SerializeField]
            public int Scores { get; private set; }

            [SerializeField]
            public int Rating { get; private set; }

            [SerializeField]
            public List<float> TasksProgress { get; private set; }

            [SerializeField]
            public int Steps { get; private set; }

            /// <summary>
            /// Only LevelId and StartDate are set here; until FinishLevel runs, the counters are 0,
            /// PlayTime is zero and TasksProgress is null.
            /// </summary>
            public LevelSession(string levelId)
            {
                LevelId = levelId;
                StartDate = DateTime.UtcNow;
            }

            public void FinishLevel(TimeSpan playTime, int steps, int scores, int rating, List<float> tasksProgress)
            {
                PlayTime = playTime;
                Steps = steps;
                Scores = scores;
                Rating = rating;
                // Stores the caller's list itself, not a copy.
                TasksProgress = tasksProgress;
            }
        }

        public class LevelOpen
        {
            [SerializeField]
            public String LevelId { get; private set; }

            [SerializeField]
            public DateTime Date { get; private set; }

            public LevelOpen(String id)
            {
                LevelId = id;
                Date = DateTime.UtcNow;
            }
        }
    }

    public class VirtualPurchasesData
    {
        public VirtualPurchasesData()
        {
            Transactions = new List<VirtualTransactionData>();
        }

        public class VirtualTransactionData
        {
            [SerializeField]
            public String ItemId { get; private set; }

            [SerializeField]
            public DateTime Date { get; private set; }

            [SerializeField]
            public int Price  { get; private set; }

            public VirtualTransactionData(string itemId, int price)
            {
                ItemId = itemId;
                Price = price;
                // Stamps the current UTC time; the price is kept as given, with no check on sign
                // or range.
                Date = DateTime.UtcNow;
            }
        }

        public void RegisterTransaction(string itemId, int price)
        {
            Transactions.Add(new VirtualTransactionData(itemId, price));
        }

        [SerializeField]
        public List<VirtualTransactionData> Transactions { get; private set; }
    }

    public class RealPurchasesData
    {
        public RealPurchasesData()
        {
            Transactions = new List<RealTransactionData>();
        }

        public class RealTransactionData
        {
            [SerializeField]
            public DateTime Date { get; private set; }

            [SerializeField]
            public int PriceInUSD { get; private set; }

            [SerializeField]
            public String ItemId { get; private set; }

            public RealTransactionData(String itemId, int priceInUSD)
            {
                ItemId = itemId;
                PriceInUSD = priceInUSD;
                // Stamps the current UTC time; the price is kept as given.
                Date = DateTime.UtcNow;
            }
        }

        [SerializeField]
        public List<RealTransactionData> Transactions { get; private set; }

        public void RegisterTransaction(string itemId, int priceInUSD)
        {
            Transactions.Add(new RealTransactionData(itemId, priceInUSD));
        }
    }

    public class ItemsUsingData
    {
        public class ItemUse
        {
            [SerializeField]
            public String ItemId { get; private set; }

            [SerializeField]
            public DateTime Date { get; private set; }

            public ItemUse(String id)
            {
                ItemId = id;
                Date = DateTime.UtcNow;
            }
        }

        [SerializeField]
        public List<ItemUse> Items;

        public ItemsUsingData()
        {
            Items = new List<ItemUse>();
        }

        public void RegisterItemUsed(String itemId)
        {
            // Each use adds a new entry, so using one item three times gives three ItemUse
            // records, each with its own timestamp.
            Items.Add(new ItemUse(itemId));
        }
    }

    public class AppUsingData
    {
        public AppUsingData()
        {
        }
    }
}
