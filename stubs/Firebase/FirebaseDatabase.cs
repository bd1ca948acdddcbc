// Stand-in for Firebase Realtime Database (Firebase.Database): a JSON tree kept in a local file (RALMENEX_DATABASE, default database.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using RalmeNex.MiniJSON;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();
        internal static readonly object sync = new object();

        public static FirebaseDatabase DefaultInstance
        {
            get { return defaultInstance; }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(path);
        }

        /// <summary>
        /// No effect: transactions run against the local file either way.
        /// </summary>
        public void GoOnline()
        {
        }

        /// <summary>
        /// Also has no effect.
        /// </summary>
        public void GoOffline()
        {
        }

        internal static string FilePath()
        {
            if (!string.IsNullOrEmpty(DatabaseStandIn.Path))
            {
                return DatabaseStandIn.Path;
            }
            string env = Environment.GetEnvironmentVariable("RALMENEX_DATABASE");
            return string.IsNullOrEmpty(env) ? "database.json" : env;
        }

        internal static Dictionary<string, object> LoadTree(string file)
        {
            if (!File.Exists(file))
            {
                return new Dictionary<string, object>();
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                return Json.FromElement(document.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
            }
        }

        internal static void SaveTree(string file, Dictionary<string, object> tree)
        {
            File.WriteAllText(file, JsonSerializer.Serialize(tree, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>
        /// Gives the value in the shapes the database hands out: Dictionary, List, long, double, bool, string.
        /// </summary>
        internal static object Normalize(object value)
        {
            return value == null ? null : Json.FromElement(JsonSerializer.SerializeToElement(value));
        }
    }

    public class DatabaseReference
    {
        readonly string[] keys;

        internal DatabaseReference(string path)
        {
            keys = (path ?? string.Empty).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Runs the handler on the current value, under a lock. Success writes the new value to the
        /// file; Abort keeps it. Either way the task completes with the value now stored; a handler
        /// or file error faults it.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            string path = string.Join("/", keys);
            try
            {
                lock (FirebaseDatabase.sync)
                {
                    string file = FirebaseDatabase.FilePath();
                    Dictionary<string, object> tree = FirebaseDatabase.LoadTree(file);
                    MutableData data = new MutableData(FirebaseDatabase.Normalize(Get(tree)));
                    // The handler runs once, under the lock, on the value read from the file.
                    // Firebase may instead call it again whenever a newer server value arrives, so
                    // handlers never see a retry here.
                    TransactionResult result = transaction(data);
                    if (result != null && result.success)
                    {
                        object value = FirebaseDatabase.Normalize(result.data.Value);
                        Set(tree, value);
                        FirebaseDatabase.SaveTree(file, tree);
                        Console.WriteLine("Firebase Database: transaction committed at " + path);
                        return Task.FromResult(new DataSnapshot(value));
                    }
                    Console.WriteLine("Firebase Database: transaction aborted at " + path);
                    return Task.FromResult(new DataSnapshot(Get(tree)));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Firebase Database: transaction failed at " + path + ": " + e.Message);
                return Task.FromException<DataSnapshot>(e);
            }
        }

        object Get(Dictionary<string, object> tree)
        {
            object node = tree;
            foreach (string key in keys)
            {
                Dictionary<string, object> dict = node as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }

        /// <summary>
        /// A null value removes the node.
        /// </summary>
        void Set(Dictionary<string, object> tree, object value)
        {
            if (keys.Length == 0)
            {
                tree.Clear();
                // A root write keeps only a dictionary value, so a string or number written at the
                // root just empties the tree, whereas Firebase would store it there.
                Dictionary<string, object> root = value as Dictionary<string, object>;
                if (root != null)
                {
                    foreach (KeyValuePair<string, object> pair in root)
                    {
                        tree[pair.Key] = pair.Value;
                    }
                }
                return;
            }
            Dictionary<string, object> parent = tree;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                object child;
                Dictionary<string, object> next = parent.TryGetValue(keys[i], out child) ? child as Dictionary<string, object> : null;
                if (next == null)
                {
                    if (value == null)
                    {
                        return;
                    }
                    next = new Dictionary<string, object>();
                    parent[keys[i]] = next;
                }
                parent = next;
            }
            string last = keys[keys.Length - 1];
            if (value == null)
            {
                // A parent left empty by the removal stays in the tree and is saved as {}, whereas
                // Firebase drops empty nodes.
                parent.Remove(last);
            }
            else
            {
                parent[last] = value;
            }
        }
    }

    public class MutableData
    {
        internal MutableData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public class TransactionResult
    {
        internal bool success;
        internal MutableData data;

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult { success = true, data = resultData };
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult();
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public static class DatabaseStandIn
    {
        // Test-only: overrides the database file (RALMENEX_DATABASE, default database.json in the working dir); null uses the setting.
        public static string Path;
    }
}
