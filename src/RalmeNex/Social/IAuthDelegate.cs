/*
 * Callbacks that receive the affected social network on login and logout.
 */
namespace RalmeNex.Social
{
    public interface IAuthDelegate
    {
        void OnLoggedIn (ISocialNetwork network);

        void OnLogout (ISocialNetwork network);
    }
}
