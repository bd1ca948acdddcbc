/*
 * Wraps the Facebook Unity SDK behind ISocialNetwork, with each network step written as an
 * iterator run through Async. InitAsync initializes the SDK, LoginAsync builds on it, and
 * GetUserProfileAsync builds on login; InviteFriendsAsync and RepostAsync each begin by fetching
 * the profile. Public methods start these chains and hand the final state to a callback. A
 * PlayerPrefs flag records whether a later SilentLogin may proceed. Registered auth delegates are
 * told when a profile loads and on logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;

namespace RalmeNex.Social
{
	public class FacebookSocialNetwork: ISocialNetwork
	{
		public FacebookSocialNetwork()
		{
		}
		
		/// <summary>
		/// Stored in PlayerPrefs as 1 or 0 and read as false when the key is absent; the setter
		/// calls Save so the value is written to disk at once rather than at application quit.
		/// </summary>
		private bool SilentLoginEnabled
		{
			get { return PlayerPrefs.GetInt("SocialNetworks.FacebookSocialNetwork.SilentLogin", 0) == 1; }
			set 
			{ 
				PlayerPrefs.SetInt("SocialNetworks.FacebookSocialNetwork.SilentLogin", value?1:0);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Runs the full profile chain only after an earlier successful login set the flag;
		/// otherwise it reports Cancelled without touching the SDK. Only the state reaches the
		/// callback, and the profile is dropped.
		/// </summary>
		public void SilentLogin(Action<SocialNetworkRequestState> callback)
		{
			if (SilentLoginEnabled)
				GetUserProfile((state, profile) => 
				{
					if (callback != null) callback(state);
				});
			else
			{
				if (callback != null) callback(SocialNetworkRequestState.Cancelled()); 
			}
		}

		public void Logout()
		{
			// Cleared first so the next SilentLogin reports Cancelled and the next profile request
			// goes through a fresh login.
			SilentLoginEnabled = false;
			FB.LogOut();
			for (var i = 0; i < authDelegateList.Count; ++i)
				if (authDelegateList[i] != null) authDelegateList[i].OnLogout(this);
		}

		private FacebookSocialProfile userProfile;
		public ISocialProfile UserProfile
		{
			get 
			{ 
				// Drops the cached profile whenever the SDK reports no login, so a profile never
				// outlives its session; GetUserProfileAsync treats null here as the cue to log in.
				if (!FB.IsLoggedIn) userProfile = null;
				return userProfile; 
			}
		}

		public string AccessToken
		{
			get { return Facebook.Unity.AccessToken.CurrentAccessToken!= null ? Facebook.Unity.AccessToken.CurrentAccessToken.TokenString : string.Empty; }
		}

		public void GetUserProfile (Action<SocialNetworkRequestState, ISocialProfile> callback)
		{
			Async.Run<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync(), (pair) =>
			{
				if (callback != null) callback(pair.first, pair.second); 
				// Runs after the callback and fires on every Completed result, including one
				// served from a cached profile, not only on fresh logins.
				if (pair.first.state == SocialNetworkRequestState.RequestState.Completed)
					ExternalAnalytics.LogEventLogin("Facebook");
			});
		}

		public void GetFriendsToInvite (Action<SocialNetworkRequestState, List<ISocialProfile>> callback)
		{
			Async.Run<Pair<SocialNetworkRequestState, List<ISocialProfile>>>(InviteFriendsAsync(), p =>
			{
				if (callback != null) callback(p.first, p.second);
			});
		}

	    public void InviteFriend(ISocialProfile friend, string message, Action<SocialNetworkRequestState> callback)
	    {
            // Fails synchronously, so the callback runs before this method returns.
            if (callback != null) callback(SocialNetworkRequestState.Failed("Facebook doesn't support to send invite request to separate users"));
	    }

	    public void JoinCommunity(string id, Action<SocialNetworkRequestState> callback)
		{
			if (callback != null) callback(SocialNetworkRequestState.Failed("Facebook doesn't support to join communities"));
		}

		public void Repost(string objectId, string message, Action<SocialNetworkRequestState> callback)
		{
			Async.Run(RepostAsync(objectId, message), callback);
		}

		private List<IAuthDelegate> authDelegateList = new List<IAuthDelegate>();
		public void RegisterAuthDelegate (IAuthDelegate authDelegate)
		{
			// Duplicates are ignored, so each delegate gets a single call per login or logout.
			if (!authDelegateList.Contains(authDelegate))
				authDelegateList.Add(authDelegate);
		}

		public void UnregisterAuthDelegate (IAuthDelegate authDelegate)
		{
			if (authDelegateList.Contains(authDelegate))
				authDelegateList.Remove(authDelegate);
		}


		private IEnumerable InitAsync ()
		{
			// If the SDK is already initialized this completes at once. Otherwise it waits for
			// FB.Init's callback and checks IsInitialized again; when that is still false, the
			// state stays Failed with an empty message. ActivateApp is called only after an init
			// performed here.
			SocialNetworkRequestState requestState = FB.IsInitialized ? SocialNetworkRequestState.Completed() : SocialNetworkRequestState.Failed(string.Empty);

			if (requestState.state != SocialNetworkRequestState.RequestState.Completed)
			{
				Debug.Log ("-1");
				yield return new Async((next)=> 
				{
					FB.Init(()=> { next();});
				});
				Debug.Log ("0");
				if (FB.IsInitialized)
				{
					FB.ActivateApp();
					requestState = SocialNetworkRequestState.Completed();
				}
			}
			Debug.Log ("1");
			yield return requestState;
		}

		private IEnumerable LoginAsync ()
		{
			Async<SocialNetworkRequestState> initStateAsync = new Async<SocialNetworkRequestState>(InitAsync());
			yield return initStateAsync;
			SocialNetworkRequestState requestState = initStateAsync.Value;
			Debug.Log ("2");
			// An init failure is passed on unchanged. If a user is already logged in, the result
			// is Completed and the silent-login flag is left as it is.
			if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
			{
				if (!FB.IsLoggedIn)
				{
					Async<ILoginResult> loginAsync = new Async<ILoginResult>((next) => 
					{
						FB.LogInWithReadPermissions(new List<string> { "email", "user_friends" }, (ILoginResult loginResult) =>
						{ 
							next(loginResult);
						});
					});
					yield return loginAsync;
					var response = loginAsync.Value;
					// Success is judged by FB.IsLoggedIn, not by the result object. The flag
					// follows it, and a failure carries response.Error.
					if (FB.IsLoggedIn)
						SilentLoginEnabled = true;
					else
					{
						SilentLoginEnabled = false;
						requestState = SocialNetworkRequestState.Failed(response.Error);
					}
				}
				else
					Debug.Log("Facebook already logged in");
			}
			yield return requestState;
		}

		private IEnumerable GetUserProfileAsync ()
		{
			// A cached profile completes at once without a network call.
			SocialNetworkRequestState requestState = UserProfile != null ? SocialNetworkRequestState.Completed() : SocialNetworkRequestState.Failed(string.Empty);
			if (requestState.state != SocialNetworkRequestState.RequestState.Completed)
			{
				Debug.Log ("!!! 1");
				var task = new Async<SocialNetworkRequestState>(LoginAsync());
				yield return task;
				Debug.Log ("!!! 2");
				requestState = task.Value;
				if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
				{
					Async<IGraphResult> meAsync = new Async<IGraphResult>((done) =>
					{
						var query = new Dictionary<string, string>();
						// Requests only the name parts and picture of the logged-in user; FBUtils
						// turns the result dictionary into the profile.
						query.Add("fields", "first_name, last_name, picture");
						FB.API("me", HttpMethod.GET, (r) =>
						{
							done(r);
						}, query);

					});
					yield return meAsync;
					var result = meAsync.Value;
					if (string.IsNullOrEmpty(result.Error))
					{
						userProfile = FBUtils.FacebookSocialProfileDict(result.ResultDictionary);
						for (var i = 0; i < authDelegateList.Count; ++i)
							if (authDelegateList[i] != null) authDelegateList[i].OnLoggedIn(this);						
					}
					else
					{
						requestState = SocialNetworkRequestState.Failed(result.Error);
						var errorDict = result.ResultDictionary;
						// Only an error whose nested "type" is "OAuthException" gets special
						// handling. Logout clears the flag and token, and the method then runs
						// itself again from the start; the state of that nested run replaces this
						// one.
						if (errorDict.ContainsKey("error"))
						{
							var error = errorDict["error"] as Dictionary<string, object>;
							if (error != null && error.ContainsKey("type"))
							{
								var errorType = error["type"] as string;
								if (errorType == "OAuthException")
								{
									Debug.Log("Facebook OAuthException");
									Logout();
									Async<Pair<SocialNetworkRequestState, ISocialProfile>> profileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
									yield return profileAsync;
									requestState = profileAsync.Value.first;
								}
							}
						}
					}
				}
			}
			// Reads UserProfile rather than the field, so the profile comes back null whenever the
			// SDK is not logged in.
			yield return Pair.Make (requestState, UserProfile);
		}

		public IEnumerable InviteFriendsAsync()
		{
			Async<Pair<SocialNetworkRequestState, ISocialProfile>> profileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
			yield return profileAsync;
			var requestState = profileAsync.Value.first;
			if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
			{
				Debug.Log("Invite 1");
				Async<IAppInviteResult> inviteAsync = new Async<IAppInviteResult>((done) =>
				{
					Debug.Log("Invite 2");
					FB.Mobile.AppInvite(
						   new Uri("https://fb.me/APP_LINK_ID"),
						   callback: (r) =>
						   {
							   done(r);
						   });
				});
				yield return inviteAsync;
				Debug.Log("Invite 3");
				// The invite result is not inspected; once the dialog returns, the state becomes
				// Cancelled, and the friend list is null in every case.
				requestState = SocialNetworkRequestState.Cancelled();		
			}
			yield return Pair.Make(requestState, null as List<ISocialProfile>);
		}


		public IEnumerable RepostAsync(string objectId, string message)
		{
			Async<Pair<SocialNetworkRequestState, ISocialProfile>> profileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
			yield return profileAsync;
			var requestState = profileAsync.Value.first;
			// Two steps follow: the object's "link" field is read through the Graph API, and that
			// link is then shared through the share dialog.
			if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
			{
				//https://developers.facebook.com/docs/graph-api/reference/v2.7/share
				Async<IGraphResult> getLinkAsync = new Async<IGraphResult>((done) =>
				{
					var parameters = new Dictionary<string, string>();
					parameters.Add("fields", "link");
					FB.API(objectId, HttpMethod.GET, (r) => { done(r); }, parameters);
				});
				yield return getLinkAsync;
				var linkResult = getLinkAsync.Value;
				if (string.IsNullOrEmpty(linkResult.Error))
				{
					var link = string.Empty;
					if (linkResult.ResultDictionary.TryGetValue<string>("link", out link))
					{
						Debug.Log("Share link:" + link);
						Async<IShareResult> repostAsync = new Async<IShareResult>((done) =>
						{
							FB.ShareLink(new Uri(link), "MySelfieTitle", "MySelfieDescription",
							   callback: (r) => 
							   { 
									done(r); 
								});
						});
						yield return repostAsync;
						var result = repostAsync.Value;
						// Error gives Failed, and a cancel or an empty PostId gives Cancelled; a
						// real post leaves the Completed state carried over from the profile step.
						if (!string.IsNullOrEmpty(result.Error))
						{
							requestState = SocialNetworkRequestState.Failed(result.Error);
						}
						else if (result.Cancelled || string.IsNullOrEmpty(result.PostId))
						{
							requestState = SocialNetworkRequestState.Cancelled();
						}
					}
					else
					{
						requestState = SocialNetworkRequestState.Failed("link does not exist");
					}
				}
				else
				{
					requestState = SocialNetworkRequestState.Failed(linkResult.Error);
				}
			}
			yield return requestState;
		}

	}
}
