/*
 * Connects the app's social-network interface to the VK SDK. Public methods start IEnumerable
 * workers through Async.Run and pass the state each worker yields last to the caller's callback.
 * Every action first goes through GetUserProfileAsync, which reuses a cached profile or runs
 * LoginAsync, which in turn runs InitAsync; when login leaves no profile, it falls back to a
 * users.get request. The shared state is the cached profile plus a SilentLogin flag kept in
 * PlayerPrefs, which is set on successful login and cleared on failure or logout. Registered auth
 * delegates are told about login and logout.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using RalmeNex.VKontakte;

namespace RalmeNex.Social
{
    public class VKSocialNetwork : ISocialNetwork
    {
        /// <summary>
        /// Cached profile, set by InitAsync, LoginAsync or the users.get fallback, and dropped by
        /// the UserProfile getter whenever VK.IsLoggedIn is false.
        /// </summary>
        VKSocialProfile userProfile;

        /// <summary>
        /// The notify loops enumerate this list with foreach, so a delegate must not register or
        /// unregister from inside OnLoggedIn or OnLogout, or the List enumerator throws.
        /// </summary>
        List<IAuthDelegate> authDelegateList = new List<IAuthDelegate>();

        public VKSocialNetwork()
        {
        }

        private bool SilentLoginEnabled
        {
            // Stored in PlayerPrefs as 1 or 0, with an absent key read as 0, and saved on every
            // write so the value survives a restart.
            get { return PlayerPrefs.GetInt("SocialNetworks.VKSocialNetwork.SilentLogin", 0) == 1; }
            set
            {
                PlayerPrefs.SetInt("SocialNetworks.VKSocialNetwork.SilentLogin", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        #region ISocialNetwork

        public ISocialProfile UserProfile
        {
            get
            {
                // Just to make sure that we not authorized but not logged out
                if (!VK.IsLoggedIn)
                {
                    // Clearing the cache here means a profile is never handed out while
                    // VK.IsLoggedIn is false, however the login was lost.
                    userProfile = null;
                }

                return userProfile;
            }
        }

        /// <summary>
        /// Empty string rather than null when not logged in.
        /// </summary>
        public string AccessToken { get { return VK.IsLoggedIn ? VK.AccessToken.accessToken : string.Empty; } }


        public void SilentLogin(System.Action<SocialNetworkRequestState> callback)
        {           
            // When the flag is off, no SDK call is made and the caller gets Cancelled at once;
            // when it is on, the full profile path runs, which can reach VK.Login, and only the
            // state reaches the callback.
            if (SilentLoginEnabled)
            {
                GetUserProfile((state, profile) =>
                {
                    if (callback != null) callback(state);
                });
            }
            else
            {
                if (callback != null) callback(SocialNetworkRequestState.Cancelled());
            }
        }

        public void Logout()
        {
            // Cleared before VK.Logout so a later SilentLogin returns Cancelled; the cached
            // profile is left for the UserProfile getter to drop.
            SilentLoginEnabled = false;
            VK.Logout();

            // notify subscribers
            foreach (var d in authDelegateList)
            {
                if (d != null) d.OnLogout(this);
            }
        }

        public void GetUserProfile(System.Action<SocialNetworkRequestState, ISocialProfile> callback)
        {
            Async.Run<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync(), p =>
            {
                if (callback != null) callback(p.first, p.second);
                // The analytics login event fires after the callback on every Completed result,
                // including when a cached profile is reused; the other actions call
                // GetUserProfileAsync directly and never log it.
                if (p.first.state == SocialNetworkRequestState.RequestState.Completed)
                {
                    ExternalAnalytics.LogEventLogin("VK");
                }
            });
        }

        public void GetFriendsToInvite(Action<SocialNetworkRequestState, List<ISocialProfile>> callback)
        {
            Async.Run<Pair<SocialNetworkRequestState, List<ISocialProfile>>>(
                   GetFriendsList("invite"),
                   p =>
                   {
                       if (callback != null) callback(p.first, p.second);
                   }
               );
        }

        public void InviteFriend(ISocialProfile friend, string message, System.Action<SocialNetworkRequestState> callback)
        {
            Async.Run(InviteFriendAsync(friend, message), callback);
        }

        public void JoinCommunity(string id, System.Action<SocialNetworkRequestState> callback)
        {
            Async.Run(JoinCommunityAsync(id), callback);
        }


        public void Repost(string objectId, string message, System.Action<SocialNetworkRequestState> callback)
        {
            Async.Run(RepostAsync(objectId, message), callback);
        }

        public void RegisterAuthDelegate(IAuthDelegate authDelegate)
        {
            // List.Contains uses Equals, so a delegate registered twice is notified once; a null
            // delegate can be stored and is skipped by the notify loops.
            if (!authDelegateList.Contains(authDelegate))
            {
                authDelegateList.Add(authDelegate);
            }
        }

        public void UnregisterAuthDelegate(IAuthDelegate authDelegate)
        {
            if (authDelegateList.Contains(authDelegate))
            {
                authDelegateList.Remove(authDelegate);
            }
        }
        #endregion

        #region Asynchronous methods
        /// <summary>
        /// Yields Completed in both branches, so callers never see a failed init; when the SDK is
        /// already initialized, no profile is built here.
        /// </summary>
        IEnumerable InitAsync()
        {
            // not initialized yet - so try to initialize
            var requestState = VK.isInitialized ?
                SocialNetworkRequestState.Completed() :
                SocialNetworkRequestState.Failed(string.Empty);

            if (requestState.state != SocialNetworkRequestState.RequestState.Completed)
            {
                // Init SDK
                var initAsync = new Async<VKInitResult>(a =>
                {
                    VK.Init(a);
                });
                yield return initAsync;

                var result = initAsync.Value;
                // Completed is set whatever VK.Init reported; the result only decides below
                // whether a profile is built from the stored token.
                requestState = SocialNetworkRequestState.Completed();

                if (result.state == VKAuthorizationState.VKAuthorizationAuthorized &&
                    VK.AccessToken != null && VK.AccessToken.localUser != null)
                {
                    userProfile = new VKSocialProfile(VK.AccessToken.localUser);
                }
            }
            Debug.Log("Unity: InitAsync - will return: " + requestState.state);
            yield return requestState;
        }

        /// <summary>
        /// Needs init to complete first. An SDK that is already logged in just sets the flag and
        /// leaves the profile to InitAsync or the users.get fallback; otherwise VK.Login runs and
        /// its error decides Failed.
        /// </summary>
        IEnumerable LoginAsync()
        {
            var initAsync = new Async<SocialNetworkRequestState>(InitAsync());
            yield return initAsync;

            var requestState = initAsync.Value;
            if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
            {
                if (VK.IsLoggedIn)
                {
                    SilentLoginEnabled = true;
                }
                else
                {
                    var loginAsync = new Async<VKAuthResult>(a =>
                    {
                        VK.Login(a);
                    });
                    yield return loginAsync;

                    var authResult = loginAsync.Value;
                    if (authResult.error != null)
                    {
                        SilentLoginEnabled = false;

                        // Marks the state taken from InitAsync as failed and carries the SDK's
                        // error description to the caller.
                        requestState.state = SocialNetworkRequestState.RequestState.Failed;
                        requestState.errorMessage = authResult.error.description;
                    }
                    else
                    {
                        SilentLoginEnabled = true;

                        // A login without a user object still counts as Completed; the profile is
                        // then loaded by users.get in GetUserProfileAsync.
                        if (authResult.user != null)
                        {
                            userProfile = new VKSocialProfile(authResult.user);
                        }
                    }
                }
            }

            yield return requestState;
        }

        IEnumerable GetUserProfileAsync()
        {
            // Reads through the UserProfile getter, so a cached profile counts only while the SDK
            // is logged in, and in that case no network request is made.
            var loginState = UserProfile != null ?
                SocialNetworkRequestState.Completed() :
                SocialNetworkRequestState.Failed(string.Empty);

            if (loginState.state != SocialNetworkRequestState.RequestState.Completed)
            {
                Async<SocialNetworkRequestState> loginAsync = new Async<SocialNetworkRequestState>(LoginAsync());
                yield return loginAsync;

                loginState = loginAsync.Value;
                // Only a completed login that left no profile reaches users.get; a failed login is
                // returned as is, with a null profile.
                if (loginState.state == SocialNetworkRequestState.RequestState.Completed && UserProfile == null)
                {
                    // Profile is not loaded yet
                    var method = "users.get";
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("fields", "first_name, last_name, photo_100, has_mobile");

                    Async<VKAPIRequestResult> loadProfileAsync = new Async<VKAPIRequestResult>(done =>
                    {
                        VK.API(method, parameters, done);
                    });
                    yield return loadProfileAsync;

                    var result = loadProfileAsync.Value;
                    if (result.response != null)
                    {
                        // Check format
                        var responseList = result.response as List<object>;
                        // Expects the response to be a non-empty list with the user's dictionary
                        // first.
                        var vkUser = VKUtils.VKUserFromDict(responseList[0] as Dictionary<string, object>);
                        if (vkUser != null)
                        {
                            userProfile = new VKSocialProfile(vkUser);

                            // notify subscribers
                            foreach (var d in authDelegateList)
                            {
                                // OnLoggedIn fires only on this path; logins whose profile came
                                // from InitAsync or LoginAsync do not notify subscribers.
                                if (d != null) d.OnLoggedIn(this);
                            }

                        }
                        else
                        {
                            loginState = SocialNetworkRequestState.Failed("Can't parse user info");
                        }
                    }
                    else
                    {
                        loginState = SocialNetworkRequestState.Failed(result.error != null ? result.error.description : string.Empty);
                    }
                }
            }

            // The profile is read through the getter again, so it is null unless the SDK is logged
            // in.
            yield return Pair.Make(loginState, UserProfile);
        }

        public IEnumerable GetFriendsList(string listType)
        {
            var userProfileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
            yield return userProfileAsync;

            List<ISocialProfile> friendList = null;
            // A failed profile step is returned as is, with a null list and no friends request.
            var requestState = userProfileAsync.Value.first;
            if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
            {
                // Load friends list
                var method = "apps.getFriendsList";
                var parameters = new Dictionary<string, string>();
                parameters.Add("extended", "1");
                // Only one request is made, so one call returns at most 50 entries.
                parameters.Add("count", "50");  // Increase friends count for invite to all friends list
                parameters.Add("type", listType);
                parameters.Add("fields", "first_name, last_name, photo_100, has_mobile");

                Async<VKAPIRequestResult> getFriendListAsync =
                    new Async<VKAPIRequestResult>(
                        done =>
                        {
                            VK.API(method, parameters, done);
                        }
                    );
                yield return getFriendListAsync;

                var result = getFriendListAsync.Value;
                if (result.response != null)
                {
                    var resDict = result.response as Dictionary<string, object>;
                    // A response without an items key leaves friendList null while the state stays
                    // Completed; entries VKUserFromDict cannot parse are skipped, so 50 raw items
                    // can yield fewer profiles.
                    if (resDict.ContainsKey("items"))
                    {
                        var itemsList = resDict["items"] as List<object>;
                        friendList = new List<ISocialProfile>();
                        foreach (var d in itemsList)
                        {
                            var vkUser = VKUtils.VKUserFromDict(d as Dictionary<string, object>);
                            if (vkUser != null)
                            {
                                friendList.Add(new VKSocialProfile(vkUser));
                            }
                        }
                    }
                }
                else
                {
                    requestState = SocialNetworkRequestState.Failed(result.error != null ? result.error.description : string.Empty);
                }
            }
            yield return Pair.Make(requestState, friendList);
        }

        public IEnumerable InviteFriendAsync(ISocialProfile friend, string message)
        {
            var userProfileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
            yield return userProfileAsync;

            var requestState = userProfileAsync.Value.first;
            if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
            {
                var method = "apps.sendRequest";
                var parameters = new Dictionary<string, string>();
                // friend must be non-null; its Id is the decimal VK id string built by
                // VKSocialProfile.
                parameters.Add("user_id", friend.Id);
                parameters.Add("type", "invite");	// https://vk.com/dev/requests_secure
                parameters.Add("text", message);
                parameters.Add("name", "invite to the app");	// unused field -  must be defined to correctly servers operation
                parameters.Add("key", "MySelfieStoryInvite");	// unused field -  must be defined to correctly servers operation

                Async<VKAPIRequestResult> sendRequestAsync = new Async<VKAPIRequestResult>(done =>
                {
                    VK.API(method, parameters, done);
                });
                yield return sendRequestAsync;

                var result = sendRequestAsync.Value;
                // Success is only the absence of an error; the response body is not read.
                if (result.error != null)
                {
                    requestState = SocialNetworkRequestState.Failed(result.error.description);
                }
            }

            yield return requestState;
        }

        public IEnumerable JoinCommunityAsync(string id)
        {
            var userProfileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
            yield return userProfileAsync;

            var requestState = userProfileAsync.Value.first;
            if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
            {
                var method = "groups.join";
                var parameters = new Dictionary<string, string>();
                // The id is sent unchanged and not_sure is fixed at 0.
                parameters.Add("group_id", id);
                parameters.Add("not_sure", "0");

                Async<VKAPIRequestResult> joinAsync = new Async<VKAPIRequestResult>(done =>
                {
                    VK.API(method, parameters, done);
                });
                yield return joinAsync;

                var result = joinAsync.Value;
                // As with invites, the response body is ignored and only an error turns the state
                // to Failed.
                if (result.error != null)
                {
                    requestState = SocialNetworkRequestState.Failed(result.error.description);
                }
            }

            yield return requestState;
        }

        public IEnumerable RepostAsync(string objectId, string message)
        {
            var userProfileAsync = new Async<Pair<SocialNetworkRequestState, ISocialProfile>>(GetUserProfileAsync());
            yield return userProfileAsync;

            var requestState = userProfileAsync.Value.first;
            if (requestState.state == SocialNetworkRequestState.RequestState.Completed)
            {
                var method = "wall.repost";
                var parameters = new Dictionary<string, string>();
                // objectId is passed through unchanged as the repost object, with the message
                // alongside.
                parameters.Add("object", objectId);
                parameters.Add("message", message);

                Async<VKAPIRequestResult> sendRequestAsync = new Async<VKAPIRequestResult>(done =>
                {
                    VK.API(method, parameters, done);
                });
                yield return sendRequestAsync;

                var result = sendRequestAsync.Value;
                if (result.error != null)
                {
                    requestState = SocialNetworkRequestState.Failed(result.error.description);
                }
            }

            yield return requestState;
        }
        #endregion //Asynchronous methods
    }

    public class VKSocialProfile : ISocialProfile
    {
        VKUser vkUser;

        ISocialNetworkImage photo;


        public VKSocialProfile(VKUser vkUser)
        {
            // Every property reads this VKUser directly, so it must not be null.
            this.vkUser = vkUser;
        }

        /// <summary>
        /// Converts the numeric VK id to its decimal string, which InviteFriendAsync sends as
        /// user_id.
        /// </summary>
        public string Id { get { return vkUser.id.ToString(); } }
        public string Firstname { get { return vkUser.first_name; } }
        public string Lastname { get { return vkUser.last_name; } }
        /// <summary>
        /// Joins first and last name with one space; a null last_name leaves a trailing space.
        /// </summary>
        public string Fullname { get { return string.Format("{0} {1}", vkUser.first_name, vkUser.last_name); } }
        public ISocialNetworkImage Photo
        {
            get 
            {
                // Built once, on first read, from photo_100 at 100 by 100, and reused afterwards.
                if (photo == null)
                {
                    photo = new VKImage(vkUser.photo_100, 100, 100);
                }
                return photo;
            }
        } 
        public bool HasMobile { get { return vkUser.has_mobile; } }
        public bool IsAppUser { get { return vkUser.is_app_user; } }
    }
}
