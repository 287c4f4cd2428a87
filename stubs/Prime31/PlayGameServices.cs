// Stand-in for the Prime31 Play Games plugin (sign-in and leaderboards), a sign-in service: it keeps
// boards in memory, signs the local player in on authenticate (declined when the environment
// variable PLAY_GAMES_SIGN_IN is 0), and answers through GPGManager's events at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope
    {
        AllTime
    }

    public class GPGScore
    {
        public string formattedRank;
        public string displayName;
        public string formattedScore;
    }

    public class GPGPlayerInfo
    {
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action licenseCheckFailedEvent;
        public static event Action<string> profileImageLoadedAtPathEvent;
        public static event Action<string> finishedSharingEvent;
        public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
        public static event Action userSignedOutEvent;
        public static event Action<Dictionary<string, object>> loadPlayerStatsSucceededEvent;
        public static event Action<string> loadPlayerStatsFailedEvent;
        public static event Action<string, string> submitScoreFailedEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> loadScoresFailedEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;
        public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
        public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;

        internal static void Raise(string name, params object[] args)
        {
            FieldInfo field = typeof(GPGManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            Delegate handlers = (Delegate)field.GetValue(null);
            if (handlers != null)
            {
                handlers.DynamicInvoke(args);
            }
        }
    }

    public static class PlayGameServices
    {
        const string LocalPlayer = "You";
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        static bool signedIn;

        internal static void Reset()
        {
            boards.Clear();
            signedIn = false;
        }

        /// <summary>
        /// The body is empty, so the client id and all three flags are ignored, while the real
        /// plugin sets up the Play Games client with them.
        /// </summary>
        public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
        {
        }

        public static void authenticate()
        {
            if (Environment.GetEnvironmentVariable("PLAY_GAMES_SIGN_IN") == "0")
            {
                GPGManager.Raise("authenticationFailedEvent", "sign-in declined");
                return;
            }
            signedIn = true;
            GPGManager.Raise("authenticationSucceededEvent", LocalPlayer);
        }

        public static bool isSignedIn()
        {
            return signedIn;
        }

        /// <summary>Host only: another player's score on a board (the server's part).</summary>
        public static void AddScore(string leaderboardId, string player, long score)
        {
            Dictionary<string, long> board;
            if (!boards.TryGetValue(leaderboardId, out board))
            {
                boards[leaderboardId] = board = new Dictionary<string, long>();
            }
            long best;
            board[player] = board.TryGetValue(player, out best) ? Math.Max(best, score) : score;
        }

        /// <summary>
        /// The tag argument is ignored here, while the real plugin sends it along with the score.
        /// </summary>
        public static void submitScore(string leaderboardId, long score, string tag)
        {
            if (!signedIn)
            {
                GPGManager.Raise("submitScoreFailedEvent", leaderboardId, "not signed in");
                return;
            }
            AddScore(leaderboardId, LocalPlayer, score);
            GPGManager.Raise("submitScoreSucceededEvent", leaderboardId, new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", score } });
        }

        static List<GPGScore> Ranked(string leaderboardId)
        {
            Dictionary<string, long> board;
            boards.TryGetValue(leaderboardId, out board);
            return (board ?? new Dictionary<string, long>()).OrderByDescending(e => e.Value)
                .Select((e, i) => new GPGScore { formattedRank = (i + 1).ToString(), displayName = e.Key, formattedScore = e.Value.ToString() }).ToList();
        }

        /// <summary>
        /// timeScope, isSocial and personalWindow are ignored, so each call returns the whole board
        /// ranked by score, while the real call filters the scores by them.
        /// </summary>
        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
        {
            if (!signedIn || string.IsNullOrEmpty(leaderboardId))
            {
                GPGManager.Raise("loadScoresFailedEvent", leaderboardId, signedIn ? "no leaderboard id" : "not signed in");
                return;
            }
            GPGManager.Raise("loadScoresSucceededEvent", Ranked(leaderboardId));
        }

        /// <summary>
        /// This prints the ranking to the console instead of opening the Play Games leaderboard
        /// screen that the real plugin shows.
        /// </summary>
        public static void showLeaderboard(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId + ":");
            foreach (GPGScore s in Ranked(leaderboardId))
            {
                Debug.Log("  " + s.formattedRank + ". " + s.displayName + " " + s.formattedScore);
            }
        }
    }

    public static class Utils
    {
        /// <summary>Prints the object's entries or public fields.</summary>
        public static void logObject(object obj)
        {
            System.Collections.IDictionary dict = obj as System.Collections.IDictionary;
            if (dict != null)
            {
                foreach (System.Collections.DictionaryEntry e in dict)
                    Debug.Log("  " + e.Key + ": " + e.Value);
                return;
            }
            foreach (FieldInfo f in obj.GetType().GetFields())
                Debug.Log("  " + f.Name + ": " + f.GetValue(obj));
        }
    }
}
