// Stand-in for the VK (VKontakte) plugin (RalmeNex.VKontakte): result, token, user and error types.
using System;
using System.Collections.Generic;

namespace RalmeNex.VKontakte
{
    public enum VKAuthorizationState
    {
        VKAuthorizationInitialized,
        VKAuthorizationAuthorized
    }

    public class VKError
    {
        public int code;
        public string description;
        public string failureReason;
    }

    public class VKUser
    {
        public long id;
        public string first_name;
        public string last_name;
        public string photo_100;
        public bool has_mobile;
        public bool is_app_user;
    }

    public class VKAccessToken
    {
        public string accessToken;
        public VKUser localUser;
        /// <summary>
        /// Seconds.
        /// </summary>
        public int expiresIn;
    }

    public class VKInitResult
    {
        public VKAuthorizationState state;
        public VKError error;
    }

    public class VKAuthResult
    {
        public VKUser user;
        public VKAccessToken token;
        public VKError error;
    }

    public class VKAPIRequestResult
    {
        public object response;
        public VKError error;
    }

    public static class VKUtils
    {
        /// <summary>
        /// Null when the dictionary is null or has no usable id.
        /// </summary>
        public static VKUser VKUserFromDict(Dictionary<string, object> dict)
        {
            object id;
            long userId;
            if (dict == null || !dict.TryGetValue("id", out id) || id == null || !long.TryParse(Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture), out userId))
            {
                return null;
            }
            VKUser user = new VKUser();
            user.id = userId;
            user.first_name = Text(dict, "first_name");
            user.last_name = Text(dict, "last_name");
            user.photo_100 = Text(dict, "photo_100");
            user.has_mobile = Flag(dict, "has_mobile");
            user.is_app_user = Flag(dict, "is_app_user");
            return user;
        }

        static string Text(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// VK sends flags as 1/0; a bool is taken too.
        /// </summary>
        static bool Flag(Dictionary<string, object> dict, string key)
        {
            object value;
            if (!dict.TryGetValue(key, out value) || value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            long number;
            return long.TryParse(value.ToString(), out number) && number != 0;
        }
    }
}
