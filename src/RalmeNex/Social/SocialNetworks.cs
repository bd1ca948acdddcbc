/*
 * Creates one ISocialNetwork per type on first request and caches it in a static dictionary, so
 * every caller asking for the same type shares one instance, including its delegates and cached
 * profile.
 */
using System.Collections.Generic;

namespace RalmeNex.Social
{
	public static class SocialNetworks
	{
		private static Dictionary<SocialNetworkType, ISocialNetwork> socialNetworks = new Dictionary<SocialNetworkType, ISocialNetwork>();
		public static ISocialNetwork GetSocialNetworkByType(SocialNetworkType type)
		{
			if (!socialNetworks.ContainsKey(type))
			{
				ISocialNetwork socialNetwork = null;
				switch (type)
				{
				case SocialNetworkType.Facebook:
					socialNetwork = new FacebookSocialNetwork();
					break;
				case SocialNetworkType.VKontakte:
					socialNetwork = new VKSocialNetwork();
					break;
				// An unlisted enum value gets a VK instance, cached under that value.
				default:
					socialNetwork = new VKSocialNetwork();
					break;
				}
				socialNetworks.Add(type, socialNetwork);
			}
			return socialNetworks[type];
		}
	}
}
