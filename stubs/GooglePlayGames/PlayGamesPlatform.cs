// Stand-in for Google Play Games plugin (GooglePlayGames): sign-in from the local account file (RALMENEX_ACCOUNT, section "playGames"); scores kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public PlayGamesLocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Keeps the best score per leaderboard; fails when nobody is signed in.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                long best;
                if (!PlayGamesStandIn.Scores.TryGetValue(board, out best) || score > best)
                {
                    PlayGamesStandIn.Scores[board] = score;
                }
            }
            Console.WriteLine("Google Play Games: score " + score + " to " + board + (ok ? string.Empty : " refused, not signed in"));
            if (callback != null)
            {
                callback(ok);
            }
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Google Play Games: leaderboards UI: " + string.Join(", ", PlayGamesStandIn.Scores.Select(s => s.Key + "=" + s.Value)));
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Google Play Games: achievements UI (no achievements)");
        }
    }

    public class PlayGamesLocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Succeeds when the account file has a "playGames" section with an id.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            string id = LoadId();
            authenticated = id != null;
            Console.WriteLine("Google Play Games: sign-in " + (authenticated ? SignInStatus.Success + " as " + id : SignInStatus.Canceled.ToString()));
            if (callback != null)
            {
                callback(authenticated);
            }
        }

        static string LoadId()
        {
            JsonElement section;
            return Account.TryLoad(PlayGamesStandIn.AccountPath, "playGames", out section) ? Account.Id(section) : null;
        }
    }

    public static class PlayGamesStandIn
    {
        // Test-only: overrides the account file (RALMENEX_ACCOUNT); null uses the setting.
        public static string AccountPath;
        // Test-only: best reported score per leaderboard id.
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    }
}
