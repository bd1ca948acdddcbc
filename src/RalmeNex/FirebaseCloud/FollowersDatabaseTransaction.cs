/*
 * Merges local follower counts into the list stored in the database, inside a transaction. Entries
 * are matched by sourceId: the stored count is raised to the local count when that is larger, and
 * local entries missing from storage are appended. Data is written only when something changed,
 * and obj is left holding the merged or stored copy so the callback can update the local object.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Firebase.Database;

using TransactionList = System.Collections.Generic.List<object>;
using TransactionDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace RalmeNex.FirebaseCloud
{
    public class FollowersDatabaseTransaction : DatabaseTransaction
    {
        public FollowersDatabaseTransaction() {}

        protected override TransactionResult MyTransaction(MutableData mutableData)
        {
            if (mutableData == null)
            {
                return TransactionResult.Abort();
            }

            TransactionList transactionsData = mutableData.Value as TransactionList;
            Followers mutableFollowers = null;
            if (transactionsData != null)
            {
                mutableFollowers = Followers.FromList(transactionsData);
            }

            Followers newFollowers = this.obj as Followers;
            if (newFollowers == null)
            {
                // When obj is not a Followers, the stored list is handed back to the callback and
                // nothing is written.
                if (mutableFollowers != null)
                {
                    obj = mutableFollowers;
                }
                return TransactionResult.Abort();
            }

            bool updated = false;
            // An empty or unreadable stored value is overwritten with the local list as is.
            if (mutableFollowers == null)
            {
                mutableFollowers = newFollowers;
                updated = true;
            }
            else
            {
                // Example: stored A:3 with local A:5 and B:1 gives A:5 and B:1 and a write. Local
                // A:2 alone changes nothing, so the transaction aborts and obj becomes the stored
                // A:3.
                foreach (FollowersTransaction transaction in newFollowers.transactions)
                {
                    bool exist = false;
                    foreach (FollowersTransaction mutableTransaction in mutableFollowers.transactions)
                    {
                        if (transaction.sourceId == mutableTransaction.sourceId)
                        {
                            if (mutableTransaction.count < transaction.count)
                            {
                                mutableTransaction.count = transaction.count;
                                updated = true;
                            }
                            exist = true;
                            break;
                        }
                    }

                    if (!exist)
                    {
                        updated = true;
                        mutableFollowers.transactions.Add(transaction);
                    }
                }
            }
            
            obj = mutableFollowers;
            if (updated)
            {
                mutableData.Value = mutableFollowers.ToList();
                return TransactionResult.Success(mutableData);    
            }
            else
            {
                return TransactionResult.Abort();    
            }
        }
    }
}
