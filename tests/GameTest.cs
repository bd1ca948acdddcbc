using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, its own empty PlayerPrefs and database files, and no game singletons
/// (static fields of the game's own types, User.Player among them).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir;

    protected GameTest()
    {
        dir = Path.Combine(Path.GetTempPath(), "ralmenex-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Host.PlayerPrefsPath = Path.Combine(dir, "PlayerPrefs.json");
        Firebase.Database.DatabaseStandIn.Path = Path.Combine(dir, "database.json");
        Host.Reset();
        ClearGameSingletons();
    }

    /// <summary>
    /// A new launch of the program: the game's static fields (singletons, User.Player) go back to their initial values.
    /// </summary>
    public static void ClearGameSingletons()
    {
        Assembly game = typeof(Player).Assembly;
        foreach (Type type in game.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsInitOnly || field.IsLiteral)
                    continue;
                if (field.FieldType.IsValueType)
                    field.SetValue(null, Activator.CreateInstance(field.FieldType));
                else if (field.FieldType.Assembly == game)
                    field.SetValue(null, null);
            }
            // Fields with initial values get them back.
            if (type.TypeInitializer != null)
                type.TypeInitializer.Invoke(null, null);
        }
    }

    public virtual void Dispose()
    {
        Host.Reset();
    }
}
