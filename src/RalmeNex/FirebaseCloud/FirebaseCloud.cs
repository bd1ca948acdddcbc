/*
 * Syncs level progress and follower data with the Firebase Realtime Database for the signed-in
 * user, and keeps the database connection online only part of the time. Like the auth wrapper, the
 * single instance checks and repairs Firebase dependencies on first access. Each sync starts one
 * merge transaction per record, and its callback copies the merged server result back into the
 * local object when it differs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Firebase;
using Firebase.Database;

using LevelsDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace RalmeNex.FirebaseCloud
{
    public class FirebaseCloud
    {
        /// <summary>
        /// Length in minutes of each online and offline phase in UpdateOnlineState.
        /// </summary>
        private const int ONLINE_SYNC_INTERVAL = 1;

        private static FirebaseCloud instance;

        Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first UpdateOnlineState call always goes online.
        /// </summary>
        System.DateTime offlineTill = DateTime.MinValue;

        private FirebaseCloud()
        {
            dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
            if (dependencyStatus != Firebase.DependencyStatus.Available)
            {
                Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                    if (dependencyStatus == Firebase.DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        Debug.LogError(
                          "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
        }

        public static FirebaseCloud Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FirebaseCloud();
                }
                return instance;
            }
        }

        void InitializeFirebase()
        { }

        /// <summary>
        /// A call at or after offlineTill connects and moves the deadline two minutes on; calls
        /// stay online for the first minute and disconnect in the second. Called every frame, the
        /// database is online for one minute, then offline until the next window.
        /// </summary>
        public void UpdateOnlineState()
        {
            // Example: a first call at minute 0 goes online and sets the deadline to minute 2.
            // Calls before minute 1 do nothing, calls from minute 1 on go offline, and the first
            // call at or after minute 2 goes online again.
            if (System.DateTime.UtcNow.CompareTo(offlineTill) >= 0)
            {
                FirebaseDatabase.DefaultInstance.GoOnline();
                offlineTill = DateTime.UtcNow.AddMinutes(2 * ONLINE_SYNC_INTERVAL);
            }
            else if (System.DateTime.UtcNow.CompareTo(offlineTill.AddMinutes(-ONLINE_SYNC_INTERVAL)) >= 0)
            {
                FirebaseDatabase.DefaultInstance.GoOffline();
            }
        }

        public void SyncLevelProgress(List<Level> levels)
        {
            Firebase.Auth.FirebaseUser user = FirebaseAuth.Instance.User;
            // With no signed-in user, nothing is synced and no callback runs.
            if (user != null)
            {
                string userID = user.UserId;

                foreach(Level l in levels)
                {
                    // Each iteration has its own l, so each callback updates the level it was
                    // created for.
                    Action<object, Exception> updateProgress = (object obj, Exception e) =>
                    {
                        if (obj != null)
                        {
                            LevelData data = obj as LevelData;
                            if (data != null)
                            {
                                // The callback ignores the exception and acts only on the object
                                // the transaction left, replacing the local data when the merged
                                // result differs.
                                if (!data.Equals(l.Data))
                                {
                                    l.ReplaceData(data);
                                }
                            }
                        }
                    };

                    string path = string.Format("Users/{0}/Levels/{1}", userID, l.ID);
                    // Each level runs as a separate transaction at Users/<uid>/Levels/<id>, so
                    // levels succeed or fail independently.
                    DatabaseTransaction.RunWithCallback<LevelDatabaseTransaction>(path, l.Data, updateProgress);
                }
            }
        }

        public void SyncFollowers(Followers followers)
        {
            // Reads the user straight from the Firebase SDK rather than through
            // FirebaseAuth.Instance.User.
            Firebase.Auth.FirebaseUser user = Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser;
            if(user != null)
            {
                string userID = user.UserId;
                Action<object, Exception> updateProgress = (object obj, Exception e) =>
                {
                    if (obj != null)
                    {
                        Followers data = obj as Followers;
                        if (data != null)
                        {
                            if (!data.Equals(followers))
                            {
                                followers.ReplaceValues(data);
                            }
                        }
                    }
                };

                string path = string.Format("Users/{0}/Followers", userID);
                DatabaseTransaction.RunWithCallback<FollowersDatabaseTransaction>(path, followers, updateProgress);
            }
        }
    }
}
