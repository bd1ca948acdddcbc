/*
 * Downloads textures by URL through one persistent loader object. Successful results are cached by
 * URL, and callers asking for a URL that is still downloading share one request. LoadTexture
 * answers from the cache at once; otherwise AddRequest joins or starts a WWW request. Update polls
 * pending requests each frame, caches finished textures, hands them to every callback, then drops
 * the request. A failed download passes null and caches nothing, so a later call downloads again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RalmeNex.Utils.Network
{
	public class TextureLoader : MonoBehaviour
	{
		public class WWWRequest
		{
			public WWW www;
			public WWWRequest(string url, Action<Texture2D> callback)
			{
				RegisterCallback(callback);
				www = new WWW(url);
			}

			private List<Action<Texture2D>> callbacks = new List<Action<Texture2D>>();
			public List<Action<Texture2D>> Callbacks { get { return callbacks; } }

			public void RegisterCallback(Action<Texture2D> callback)
			{
				if(callback != null)
					callbacks.Add(callback);
			}
		}

		/// <summary>
		/// Finished textures keyed by URL; nothing here removes an entry.
		/// </summary>
		Dictionary<string, Texture2D> cachedTextures = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Pending downloads keyed by the caller's URL, at most one per URL.
		/// </summary>
		Dictionary<string, WWWRequest> wwwRequests = new Dictionary<string, WWWRequest>();


		static TextureLoader sharedInstance;
		public static TextureLoader SharedInstance
		{
			get 
			{
				// Unity's bool conversion is false for null and for a destroyed object, so a
				// destroyed loader is looked up again.
				if(!sharedInstance)
				{
					sharedInstance = (TextureLoader)FindObjectOfType(typeof(TextureLoader));
				}

				// When the scene has no loader, a hidden one is created that survives scene loads.
				if(!sharedInstance) 
				{
					GameObject gameObject = new GameObject();
					gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
					sharedInstance = gameObject.AddComponent<TextureLoader>();
					gameObject.name = "RalmeNexImageLoader";
					DontDestroyOnLoad(gameObject);
				}

				return sharedInstance;
			}
		}

		public void Awake()
		{
			// Any extra loader destroys itself, leaving only the shared one.
			if (this.gameObject == SharedInstance.gameObject)
			{
				DontDestroyOnLoad(this.gameObject);
			} else {
				Destroy(this.gameObject);
			}
		}

		public static void LoadTexture(string url, Action<Texture2D> callback)
		{
			if(SharedInstance.cachedTextures.ContainsKey(url))
			{
				// A null callback on a cache hit is simply ignored.
				if(callback != null)
					callback(SharedInstance.cachedTextures[url]);
			}else{
				SharedInstance.AddRequest(url, callback);
			}
		}

		void AddRequest(string url, Action<Texture2D> callback)
		{
			if(wwwRequests.ContainsKey(url))
			{
				if(callback != null)
					wwwRequests[url].RegisterCallback(callback);
			}else{
				WWWRequest request = new WWWRequest(url, callback);
				wwwRequests.Add(url, request);
			}
		}

		void Update()
		{
			if(wwwRequests.Count == 0)
				return;

			List<string> processedRequests = new List<string>();
			
			foreach(var requestPair in new List<KeyValuePair<string, WWWRequest>>(wwwRequests))
			{
				WWWRequest request = requestPair.Value;
				// Unfinished requests stay in the dictionary until a later frame.
				if(request.www.isDone)
				{
					// Any error yields a null texture, which callbacks still receive but the cache
					// never stores.
					Texture2D resultTexture = string.IsNullOrEmpty(request.www.error) ? request.www.texture : null;
					if(resultTexture != null)
					{
						cachedTextures.Add(request.www.url, resultTexture);
					}
					foreach(Action<Texture2D> callback in request.Callbacks)
						if(callback != null)
							callback(resultTexture);

					request.www.Dispose();
					processedRequests.Add(requestPair.Key);
				}
			}

			// The loop runs over a copy, so a callback may add a request; removal waits until after
			// it.
			foreach(string url in processedRequests)
				wwwRequests.Remove(url);
		}
	}
}
