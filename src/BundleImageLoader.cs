/*
 * Loads one sprite at a time from an asset bundle fetched through BundleLoader.
 */
using UnityEngine;
public class BundleImageLoader 
{
	BundleLoadQueue currentQueue;
	public BundleImageLoader ()
	{
	}

	public void LoadBundleImage(string assetId, string shortUrl, int version, System.Action<Sprite> callback)
	{
		// Only one request may be pending; a call made while busy is dropped and its callback
		// never runs.
		if (currentQueue != null) {
			Debug.LogWarning ("BundleImageLoader already busy");
			return;
		}
		currentQueue = BundleLoader.Instance.LoadBundle (shortUrl, version, delegate(AssetBundle bundle) {
			currentQueue = null;
			if(bundle != null)
			{
				Sprite sprite = bundle.LoadAsset<Sprite>(assetId);
				// Unload(false) frees the bundle but keeps the loaded sprite.
				bundle.Unload(false);
				if(callback != null)
					callback(sprite);
			}
		});
	}

	/// <summary>
	/// Detaches the caller from the pending load and frees the loader for a new request.
	/// </summary>
	public void RemoveHandler()
	{
		if (currentQueue != null) {
			currentQueue.finishCallback = null;
			currentQueue = null;
		}
	}
}
