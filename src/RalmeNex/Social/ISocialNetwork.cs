/*
 * Declares the network kinds and the contract every network follows. Login, profile, invite,
 * community and repost operations report through callbacks carrying a SocialNetworkRequestState
 * instead of return values, and auth delegates can subscribe to login and logout.
 */
using System;
using System.Collections.Generic;

namespace RalmeNex.Social
{
	public enum SocialNetworkType
	{
		VKontakte,
		Facebook
	}

	public interface ISocialNetwork
	{
		void Logout ();
		void SilentLogin (Action<SocialNetworkRequestState> callback);

		ISocialProfile UserProfile { get; }
		string AccessToken { get; }

		void GetUserProfile (Action<SocialNetworkRequestState, ISocialProfile> callback);
		void GetFriendsToInvite(Action<SocialNetworkRequestState, List<ISocialProfile>> callback);
		void InviteFriend(ISocialProfile friend, string message, Action<SocialNetworkRequestState> callback);
        void JoinCommunity(string id, Action<SocialNetworkRequestState> callback);

		void Repost(string objectId, string message, Action<SocialNetworkRequestState> callback);

		void RegisterAuthDelegate (IAuthDelegate authDelegate);
		void UnregisterAuthDelegate (IAuthDelegate authDelegate);

	}
}
