// Stand-in for the VK (VKontakte) plugin (RalmeNex.VKontakte): sign-in and API answers from the local account file (RALMENEX_ACCOUNT, section "vk"); requests are recorded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNex.VKontakte
{
    public static class VK
    {
        static VKAccount account;
        static long requestCount;
        static long postCount;

        public static bool isInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken != null; }
        }

        /// <summary>
        /// Null when nobody is signed in.
        /// </summary>
        public static VKAccessToken AccessToken { get; private set; }

        public static void Init(Action<VKInitResult> callback)
        {
            Console.WriteLine("VK: Init");
            isInitialized = true;
            VKInitResult result = new VKInitResult();
            result.state = IsLoggedIn ? VKAuthorizationState.VKAuthorizationAuthorized : VKAuthorizationState.VKAuthorizationInitialized;
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Signs in as the account file's "vk" section; without one the login is cancelled.
        /// </summary>
        public static void Login(Action<VKAuthResult> callback)
        {
            account = VKAccount.Load();
            VKAuthResult result = new VKAuthResult();
            if (account == null)
            {
                Console.WriteLine("VK: login cancelled");
                AccessToken = null;
                result.error = new VKError { code = -1, description = "cancelled", failureReason = "The user cancelled the login" };
            }
            else
            {
                Console.WriteLine("VK: logged in as " + account.user.id);
                AccessToken = new VKAccessToken { accessToken = "vk-stand-in:" + account.user.id, localUser = account.user, expiresIn = 86400 };
                VKStandIn.Groups.Clear();
                VKStandIn.Groups.AddRange(account.groups);
                result.user = account.user;
                result.token = AccessToken;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void Logout(Action callback = null)
        {
            Console.WriteLine("VK: logged out");
            account = null;
            AccessToken = null;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Answers users.get, apps.getFriendsList, apps.sendRequest, groups.join and wall.repost
        /// from the signed-in account.
        /// </summary>
        public static void API(string method, Dictionary<string, string> parameters, Action<VKAPIRequestResult> callback)
        {
            Dictionary<string, string> p = parameters ?? new Dictionary<string, string>();
            string request = method + " " + string.Join("&", p.Select(x => x.Key + "=" + x.Value));
            VKStandIn.Requests.Add(request);
            Console.WriteLine("VK: API " + request);

            VKAPIRequestResult result = new VKAPIRequestResult();
            if (account == null)
            {
                result.error = new VKError { code = 5, description = "User authorization failed", failureReason = "not logged in" };
            }
            else if (method == "users.get")
            {
                // Always answers with the signed-in user and ignores user_ids, whereas the VK
                // API's users.get returns the users named in user_ids.
                result.response = new List<object> { UserDict(account.user) };
            }
            else if (method == "apps.getFriendsList")
            {
                // "request" lists friends who use the app; any other type lists those who could be invited.
                bool appUsers = Param(p, "type") == "request";
                int count;
                if (!int.TryParse(Param(p, "count"), out count))
                {
                    count = 20;
                }
                List<VKUser> friends = account.friends.Where(f => f.is_app_user == appUsers).ToList();
                List<object> items = new List<object>();
                // Takes friends from the start of the list and ignores offset, unlike the VK API's
                // apps.getFriendsList, which skips offset friends first.
                foreach (VKUser friend in friends.Take(count))
                {
                    items.Add(UserDict(friend));
                }
                result.response = new Dictionary<string, object> { { "count", (long)friends.Count }, { "items", items } };
            }
            else if (method == "apps.sendRequest")
            {
                if (account.friends.Any(f => f.id.ToString() == Param(p, "user_id")))
                {
                    requestCount++;
                    result.response = requestCount;
                }
                else
                {
                    result.error = new VKError { code = 100, description = "One of the parameters specified was missing or invalid: user_id is not a friend", failureReason = "invalid user_id" };
                }
            }
            else if (method == "groups.join")
            {
                string group = Param(p, "group_id");
                if (!VKStandIn.Groups.Contains(group))
                {
                    VKStandIn.Groups.Add(group);
                }
                result.response = 1L;
            }
            else if (method == "wall.repost")
            {
                postCount++;
                // Parameters are ignored and every call succeeds here, while the VK API's
                // wall.repost needs an object to repost.
                result.response = new Dictionary<string, object> { { "success", 1L }, { "post_id", postCount } };
            }
            else
            {
                // Only the five methods above are answered; the VK API serves many more, and any
                // of them gives error 3 here.
                result.error = new VKError { code = 3, description = "Unknown method passed", failureReason = method };
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        static string Param(Dictionary<string, string> parameters, string key)
        {
            string value;
            return parameters.TryGetValue(key, out value) ? value : null;
        }

        static Dictionary<string, object> UserDict(VKUser user)
        {
            return new Dictionary<string, object>
            {
                { "id", user.id },
                { "first_name", user.first_name },
                { "last_name", user.last_name },
                { "photo_100", user.photo_100 },
                { "has_mobile", user.has_mobile ? 1L : 0L },
                { "is_app_user", user.is_app_user ? 1L : 0L }
            };
        }
    }

    public static class VKStandIn
    {
        // Test-only: overrides the account file (RALMENEX_ACCOUNT); null uses the setting.
        public static string AccountPath;
        // Test-only: every API call as "method key=value&key=value", in order.
        public static readonly List<string> Requests = new List<string>();
        // Test-only: group ids the user is in (the account's "groups" at login, plus groups.join).
        public static readonly List<string> Groups = new List<string>();
    }
}
