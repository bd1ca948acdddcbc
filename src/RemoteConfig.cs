/*
 * Thin wrapper around Firebase Remote Config, reached through a lazily created scene object that
 * persists across scene loads. It starts fetches, activates fetched values, sets defaults, and
 * reads string and int values by key and optional namespace. Each call goes straight to the static
 * Firebase API.
 */
using System.Collections.Generic;
using Firebase.RemoteConfig;
using System;
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    private static RemoteConfig instance;

    /// <summary>
    /// Returns an instance of RemoteConfig.
    /// </summary>
    /// <value>The instance.</value>
    public static RemoteConfig Instance
    {
        get 
        {
            if (instance == null) 
            {
                // Reading Instance with no live instance creates a new GameObject, so Instance is
                // never null for callers.
                GameObject remoteConfig = new GameObject("RemoteConfig");
                instance = remoteConfig.AddComponent<RemoteConfig>();
            }
            return instance;
        }
    }

    private void Start()
    {
        // A second RemoteConfig component destroys its own GameObject, while the first one is
        // marked to persist across scenes.
        if (RemoteConfig.Instance != null && RemoteConfig.Instance != this)
        {
            Debug.LogError("There are more than one BundlePreloader");
            Destroy(gameObject);
        }
        else 
        {
            Debug.Log("RemoteConfig Instance was created");
            DontDestroyOnLoad(this);
            instance = this;
        }
    }

    public void FetchAsync() {
        // A zero cache expiration asks Firebase for fresh values on every call; the results stay
        // inactive until ActivateFetched is called.
        Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync (new TimeSpan (0));
    }

    public bool ActivateFetched() {
        return Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched ();
    }

    public void SetDefaults (IDictionary<string, object> defaults, string nameSpace = null) {
        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults (defaults, nameSpace);
    }
    
    public string GetStringValue(string key, string nameSpace = null) {
        return GetFirebaseValue (key, nameSpace).StringValue;
    }

    public int GetIntValue(string key, string nameSpace = null) {
        // The 64-bit value is cast to int, so values outside int range wrap.
        return (int)(GetFirebaseValue (key, nameSpace).LongValue);
    }

    private ConfigValue GetFirebaseValue(string key, string nameSpace = null) {
        return Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue (key, nameSpace);
    }
}
