/*
 * A pending bundle request holding its short url and version, plus a callback that callers may
 * clear.
 */
using System;
using UnityEngine;

public class BundleLoadQueue
{
	public Action<AssetBundle> finishCallback;
	public string shortUrl;
	public int version;

	public BundleLoadQueue(string shortUrl, int version, Action<AssetBundle> finishCallback)
	{
		this.shortUrl = shortUrl;
		this.version = version;
		this.finishCallback = finishCallback;
	}
}
