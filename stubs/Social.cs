// Stand-in for Unity's Social API over Game Center (UnityEngine.Social, UnityEngine.SocialPlatforms).
// A plain sign-in service: the local player is signed in at once and each board keeps its best score.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser => GameCenterPlatform.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => GameCenterPlatform.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => GameCenterPlatform.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated;

        /// <summary>
        /// Signs in at once and always succeeds. Game Center's sign-in answers later and can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly Dictionary<string, long> boards = new Dictionary<string, long>();

        internal static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
                boards[board] = Math.Max(score, boards.TryGetValue(board, out long best) ? best : long.MinValue);
            callback(localUser.authenticated);
        }

        internal static void ShowLeaderboardUI()
        {
            Console.WriteLine("Game Center leaderboards:");
            foreach (var board in boards)
                Console.WriteLine("Leaderboard " + board.Key + ": " + board.Value);
        }
    }
}
