// Stand-in for the VK (VKontakte) plugin (RalmeNex.VKontakte): reads the signed-in user, friends and groups from the account file's "vk" section.
using System.Collections.Generic;
using System.Text.Json;

namespace RalmeNex.VKontakte
{
    class VKAccount
    {
        public VKUser user;
        public List<VKUser> friends = new List<VKUser>();
        public List<string> groups = new List<string>();

        /// <summary>
        /// Null without a file or a "vk" section with an id.
        /// </summary>
        public static VKAccount Load()
        {
            JsonElement section;
            if (!Account.TryLoad(VKStandIn.AccountPath, "vk", out section))
            {
                return null;
            }
            VKAccount account = new VKAccount();
            account.user = User(section);
            if (account.user == null)
            {
                return null;
            }
            JsonElement list;
            if (section.TryGetProperty("friends", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in list.EnumerateArray())
                {
                    VKUser friend = User(entry);
                    if (friend != null)
                    {
                        account.friends.Add(friend);
                    }
                }
            }
            if (section.TryGetProperty("groups", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in list.EnumerateArray())
                {
                    account.groups.Add(entry.ValueKind == JsonValueKind.String ? entry.GetString() : entry.GetRawText());
                }
            }
            return account;
        }

        static VKUser User(JsonElement element)
        {
            long userId;
            if (!long.TryParse(Account.Id(element), out userId))
            {
                return null;
            }
            VKUser user = new VKUser();
            user.id = userId;
            user.first_name = Account.Text(element, "first_name");
            user.last_name = Account.Text(element, "last_name");
            user.photo_100 = Account.Text(element, "photo");
            if (user.photo_100.Length == 0)
            {
                user.photo_100 = Account.Text(element, "picture");
            }
            user.has_mobile = Flag(element, "has_mobile");
            user.is_app_user = Flag(element, "is_app_user");
            return user;
        }

        static bool Flag(JsonElement element, string name)
        {
            JsonElement value;
            return element.TryGetProperty(name, out value) && (value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0));
        }
    }
}
