/*
 * Runs a Firebase Realtime Database transaction at a path and reports the result through a
 * callback. RunWithCallback builds the subclass given as T, fills in obj and callback, and calls
 * Run. Subclasses override MyTransaction to merge obj with the stored value, and they may replace
 * obj with the merged result, which the callback then receives. The base handler commits the data
 * unchanged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Firebase.Database;

// List of Types
using LevelsDictionary = System.Collections.Generic.Dictionary<string, object>;
using Int64List = System.Collections.Generic.List<object>;

namespace RalmeNex.FirebaseCloud
{
    public class DatabaseTransaction
    {
        protected object obj;
        protected Action<object, Exception> callback;

        public DatabaseTransaction() {}

        public DatabaseTransaction(object obj, Action<object, Exception> callback)
        {
            this.obj = obj;
            this.callback = callback;
        }

        public static void RunWithCallback<T>(string path, object obj, Action<object, Exception> callback) where T : DatabaseTransaction, new()
        {
            T transaction = Activator.CreateInstance<T>();
            transaction.obj = obj;
            transaction.callback = callback;
            transaction.Run(path);
        }

        protected void Run(string path)
        {
            DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(path);
            Debug.Log("Got reference, running transaction");
            
            // Firebase may call the handler more than once for one transaction, so the callback
            // gets whatever obj the last run left. The continuation uses ContinueWith's default
            // scheduler, so the callback may run off Unity's main thread. It runs on success and
            // on failure, with a null exception on success.
            reference.RunTransaction(MyTransaction)
                .ContinueWith(task =>
                {
                    if (task.Exception != null)
                    {
                        Debug.Log("Transaction complete with exception");
                        Debug.Log(task.Exception.ToString());
                    } 
                    else if (task.IsCompleted) 
                    {
                        Debug.Log ("Transaction complete.");
                    }
                    
                    if (callback != null)
                    {
                        callback(obj, task.Exception);
                    }
                });
        }

        protected virtual TransactionResult MyTransaction(MutableData mutableData)
        {
            return TransactionResult.Success(mutableData);
        }
    }
}
