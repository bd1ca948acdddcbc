// Stand-in for Google Play Games plugin (GooglePlayGames.BasicApi): the sign-in status logged by Authenticate.
namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success,
        Canceled
    }
}
