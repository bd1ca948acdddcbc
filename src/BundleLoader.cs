/*
 * Loads Unity AssetBundles on two coroutines. NextLoad serves requests that are already in Unity's
 * cache and hands the rest to NextRemoteLoad, which downloads them. LoadBundle pushes requests
 * onto a stack, so the newest request is taken first. Each request's callback gets the bundle, or
 * null when loading fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BundleLoader : MonoBehaviour
{
    public string iOSLocalRootUrl;
    public string iOSRemoteRootUrl;
    public string androidLocalRootUrl;
    public string androidRemoteRootUrl;

    private static BundleLoader instance;
    private BundleLoadQueue currentLoadQueue;
    private BundleLoadQueue currentRemoteLoadQueue;
    private Stack<BundleLoadQueue> loadQueues = new Stack<BundleLoadQueue>();
    private Stack<BundleLoadQueue> loadRemoteQueues = new Stack<BundleLoadQueue>();

    public static BundleLoader Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The first instance becomes Instance; any later one logs an error and destroys its own
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Manage creation unwanted instances
            Debug.LogError("There are more than one BundlePreloader");
            Destroy(gameObject);
            return;
        }
        
        instance = this;
    }

    private string LocalRootUrl
    {
        get
        {
            // iOS players use the iOS settings, and every other platform uses the Android ones.
            return Path.Combine(Application.streamingAssetsPath, Application.platform == RuntimePlatform.IPhonePlayer ? iOSLocalRootUrl : androidLocalRootUrl);
        }
    }
    
    private string RemoteRootUrl
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? iOSRemoteRootUrl : androidRemoteRootUrl;
        }
    }

    public BundleLoadQueue LoadBundle(string shortUrl, int version = 0, System.Action<AssetBundle> callback = null)
    {
        BundleLoadQueue loadQueue = new BundleLoadQueue(shortUrl, version, callback);
        loadQueues.Push(loadQueue);
        return loadQueue;
    }

    void Start()
    {
        StartCoroutine(NextLoad());
        StartCoroutine(NextRemoteLoad());
    }
    
    private IEnumerator NextLoad()
    {
        while (true)
        {
            // Waits until caching system is ready
            while (!Caching.ready)
            {
                yield return null;
            }
            
            while (currentLoadQueue == null && loadQueues.Count <= 0)
            {
                yield return null;
            }

            if (currentLoadQueue == null)
            {
                currentLoadQueue = loadQueues.Pop();
            }
            
            string shortUrl = currentLoadQueue.shortUrl;
            int v = currentLoadQueue.version;
            string rootUrl = GetRootUrl(v);
            
            // Probes the requested version and every higher one until GetRootUrl returns empty,
            // keeping the last cached hit. For a request of version 0 it checks the local URL,
            // then the remote one, then stops at version 2; if both are cached, cachedVersion ends
            // as 1.
            int cachedVersion = -1;
            while (!string.IsNullOrEmpty(rootUrl))
            {
                string url = GenerateFullUrl(rootUrl, shortUrl);
                if (Caching.IsVersionCached(url, v))
                {
                    cachedVersion = v;
                }
                
                v++;
                rootUrl = GetRootUrl(v);
            }
            
            // No cached copy leaves cachedVersion at -1, which is below any version of 0 or
            // higher, so the request moves to the remote queue.
            if (cachedVersion < currentLoadQueue.version)
            {
                loadRemoteQueues.Push(currentLoadQueue);
            }
            else if (currentLoadQueue.finishCallback != null)
            {
                // A cached request without a callback is dropped without loading; otherwise the
                // highest cached version is loaded from the cache.
                rootUrl = GetRootUrl(cachedVersion);
                string url = GenerateFullUrl(rootUrl, shortUrl);
                
                WWW www = WWW.LoadFromCacheOrDownload(url, cachedVersion);
                yield return www;
                
                if (currentLoadQueue.finishCallback != null)
                {
                    currentLoadQueue.finishCallback(string.IsNullOrEmpty(www.error) ? www.assetBundle : null);
                }

                www.Dispose();
            }
            
            // Clear queue
            currentLoadQueue = null;
        }
    }
    
	private IEnumerator NextRemoteLoad()
	{
		while (true)
		{
			// Waits until caching system is ready
			while (!Caching.ready)
			{
				yield return null;
			}
			
			while (currentRemoteLoadQueue == null && loadRemoteQueues.Count <= 0)
			{
				yield return null;
			}

			if (currentRemoteLoadQueue == null)
			{
				currentRemoteLoadQueue = loadRemoteQueues.Pop();
			}
			
			// Downloading bundle
			string rootUrl = GetRootUrl(currentRemoteLoadQueue.version);
			string url = GenerateFullUrl(rootUrl, currentRemoteLoadQueue.shortUrl);
			
			// LoadFromCacheOrDownload stores the download in Unity's cache under this version, so
			// a later NextLoad probe finds it there.
			WWW www = WWW.LoadFromCacheOrDownload(url, currentRemoteLoadQueue.version);
			yield return www;
			
			if (currentRemoteLoadQueue.finishCallback != null)
			{
				currentRemoteLoadQueue.finishCallback(string.IsNullOrEmpty(www.error) ? www.assetBundle : null);
			}

			// The next waiting request is then taken directly, so the pop at the top of the loop
			// is skipped for it.
			www.Dispose();
			
			// Clear remote queue
			currentRemoteLoadQueue = loadRemoteQueues.Count > 0 ? loadRemoteQueues.Pop() : null;
		}
	}

    /// <summary>
    /// Version 1 selects the remote root and 0 the local streaming-assets root; any other value
    /// gives an empty string, which ends the probe loop in NextLoad.
    /// </summary>
    private string GetRootUrl(int version)
    {
        switch (version)
        {
            case 1:
                return RemoteRootUrl;
            case 0:
                return LocalRootUrl;
        }
        return string.Empty;
    }

    private string GenerateFullUrl(string rootUrl, string shortUrl)
    {
        string result = Path.Combine(rootUrl, shortUrl);
        result = result.Contains("://") ? result : "file://" + result;
        return result;
    }
}
