// Stand-in for Facebook SDK for Unity (Facebook.Unity): sign-in and Graph answers from the local account file (RALMENEX_ACCOUNT, section "facebook"); requests are recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        static FacebookAccount account;
        static int postCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return account != null; }
        }

        /// <summary>
        /// Initialization completes at once and the callback runs synchronously, with no app id
        /// needed; the real SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            Record("Init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Record("ActivateApp");
        }

        /// <summary>
        /// Signs in as the account file's "facebook" section; without one the dialog is cancelled.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // The permissions are only recorded and no dialog appears; the real SDK shows a login
            // dialog and calls back later.
            Record("LogInWithReadPermissions " + string.Join(",", permissions ?? new string[0]));
            account = FacebookAccount.Load();
            AccessToken.CurrentAccessToken = account == null ? null : new AccessToken("facebook-stand-in:" + account.id);
            Result result = new Result();
            result.Cancelled = account == null;
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            Record("LogOut");
            account = null;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "me" (id and the requested first_name, last_name, picture) and any other object id
        /// (id and its link) from the signed-in account.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // The HTTP method is only recorded, and only the user's own id gets name and picture
            // fields; the real SDK sends the query to the Graph API.
            string path = (query ?? string.Empty).Trim('/');
            string fields = null;
            if (formData != null && formData.ContainsKey("fields"))
            {
                fields = formData["fields"];
            }
            Record("API " + method + " " + path + (fields != null ? " fields=" + fields : string.Empty));

            Result result = new Result();
            if (account == null)
            {
                result.Error = "An active access token must be used to query information about the current user.";
                result.ResultDictionary = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "type", "OAuthException" }, { "message", result.Error } } } };
            }
            else
            {
                List<string> wanted = (fields ?? string.Empty).Split(',').Select(f => f.Trim()).ToList();
                Dictionary<string, object> answer = new Dictionary<string, object>();
                if (path == "me" || path == account.id)
                {
                    answer["id"] = account.id;
                    if (wanted.Contains("first_name"))
                    {
                        answer["first_name"] = account.first_name;
                    }
                    if (wanted.Contains("last_name"))
                    {
                        answer["last_name"] = account.last_name;
                    }
                    if (wanted.Contains("picture"))
                    {
                        answer["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", account.picture }, { "is_silhouette", string.IsNullOrEmpty(account.picture) } } } };
                    }
                }
                else
                {
                    answer["id"] = path;
                }
                if (wanted.Contains("link"))
                {
                    answer["link"] = "https://www.facebook.com/" + path;
                }
                result.ResultDictionary = answer;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Records the share and gives it a post id; cancelled when nobody is signed in.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            // The link is posted at once without a dialog, and photoURL is ignored; the real SDK
            // opens a share dialog first.
            Record("ShareLink " + contentURL + " title=" + contentTitle + " description=" + contentDescription);
            Result result = new Result();
            if (account == null)
            {
                result.Cancelled = true;
            }
            else
            {
                postCount++;
                result.PostId = account.id + "_" + postCount;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static class Mobile
        {
            /// <summary>
            /// Recorded; the invite dialog always answers cancelled.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Record("AppInvite " + appLinkUrl);
                Result result = new Result();
                result.Cancelled = true;
                if (callback != null)
                {
                    callback(result);
                }
            }
        }

        static void Record(string request)
        {
            FacebookStandIn.Requests.Add(request);
            Console.WriteLine("Facebook: " + request);
        }
    }

    /// <summary>
    /// Only the token string is kept, whereas the real AccessToken also carries the user id, expiry
    /// and granted permissions.
    /// </summary>
    public class AccessToken
    {
        internal AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }

        /// <summary>
        /// Null when nobody is signed in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
    }

    /// <summary>
    /// The signed-in user, read from the account file's "facebook" section.
    /// </summary>
    class FacebookAccount
    {
        public string id;
        public string first_name;
        public string last_name;
        public string picture;

        public static FacebookAccount Load()
        {
            JsonElement section;
            if (!Account.TryLoad(FacebookStandIn.AccountPath, "facebook", out section))
            {
                return null;
            }
            FacebookAccount account = new FacebookAccount();
            account.id = Account.Id(section);
            account.first_name = Account.Text(section, "first_name");
            account.last_name = Account.Text(section, "last_name");
            account.picture = Account.Text(section, "picture");
            return account;
        }
    }

    public static class FacebookStandIn
    {
        // Test-only: overrides the account file (RALMENEX_ACCOUNT); null uses the setting.
        public static string AccountPath;
        // Test-only: every SDK call, in order (e.g. "Init", "API GET me fields=first_name, last_name, picture", "AppInvite https://...").
        public static readonly List<string> Requests = new List<string>();
    }
}
