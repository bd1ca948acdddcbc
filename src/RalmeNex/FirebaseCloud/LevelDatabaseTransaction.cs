/*
 * Merges a level's local progress into the record stored in the database, inside a transaction.
 * The higher Highscores and Rating win, and attempts are joined by key. Like the followers merge,
 * it writes only when something changed and leaves the merged record in obj for the callback.
 */
using System.Collections.Generic;

using UnityEngine;

using Firebase.Database;

using LevelDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace RalmeNex.FirebaseCloud
{
    public class LevelDatabaseTransaction : DatabaseTransaction
    {
        public LevelDatabaseTransaction() {}

        protected override TransactionResult MyTransaction(MutableData mutableData)
        {
            if (mutableData == null)
            {
                return TransactionResult.Abort();
            }

            LevelDictionary levelData = mutableData.Value as LevelDictionary;
            LevelData mutableLevel = null;
            if (levelData != null)
            {
                mutableLevel = LevelData.FromDict(levelData);
            }

            LevelData newLevel = this.obj as LevelData;
            // When obj is not LevelData, the stored record goes back to the callback and nothing
            // is written.
            if (newLevel == null)
            {
                if (mutableLevel != null)
                {
                    obj = mutableLevel;
                }
                return TransactionResult.Abort();
            }

            bool updated = false;
            if (mutableLevel == null)
            {
                mutableLevel = newLevel;
                updated = true;
            }
            else
            {
                // Example: stored Highscores 100 and Rating 2 with local 150 and 1 give Highscores
                // 150 and Rating 2, and the record is written.
                if (newLevel.Highscores > mutableLevel.Highscores)
                {
                    mutableLevel.Highscores = newLevel.Highscores;
                    updated = true;
                }

                if (newLevel.Rating > mutableLevel.Rating)
                {
                    mutableLevel.Rating = newLevel.Rating;
                    updated = true;
                }

                // Attempts already stored keep their stored value; only new keys are added.
                foreach (string id in newLevel.Attempts.Keys)
                {
                    if (!mutableLevel.Attempts.ContainsKey(id))
                    {
                        mutableLevel.Attempts.Add(id, newLevel.Attempts[id]);
                        updated = true;
                    }
                }
            }

            obj = mutableLevel;
            if (updated)
            {
                mutableData.Value = mutableLevel.ToDict();
                return TransactionResult.Success(mutableData);    
            }
            else
            {
                return TransactionResult.Abort();    
            }
        }
    }
}
