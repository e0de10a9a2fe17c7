// Plain stand-in for the Google Play Games plug-in (GooglePlayGames) and the Unity engine's Social
// API that it serves (UnityEngine.Social): a sign-in and leaderboard service that can't be had here.
// Sign-in succeeds unless a test sets RefuseSignIn; a reported score is kept as its leaderboard's
// best when signed in, and showing a leaderboard writes it to the console. It is not the plug-in's
// code; see README.md.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>
        /// Set only by a test, to play a refused sign-in.
        /// </summary>
        public static bool RefuseSignIn;

        public static bool DebugLogEnabled;

        internal static bool _signedIn;
        internal static Dictionary<string, long> _best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate() => Instance;

        public void Authenticate(Action<bool> callback)
        {
            _signedIn = !RefuseSignIn;
            Console.WriteLine("Play Games: sign-in " + (_signedIn ? "succeeded" : "refused"));
            callback(_signedIn);
        }

        public void ShowLeaderboardUI(string leaderboardId) => Console.WriteLine("Play Games: leaderboard " + leaderboardId + ", best " + (_best.TryGetValue(leaderboardId, out long best) ? best.ToString() : "none"));
    }
}

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated => GooglePlayGames.PlayGamesPlatform._signedIn;

        public void Authenticate(Action<bool> callback) => GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(callback);
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Dictionary<string, long> best = GooglePlayGames.PlayGamesPlatform._best;
            if (localUser.authenticated && (!best.ContainsKey(board) || best[board] < score))
            {
                best[board] = score;
            }
            callback(localUser.authenticated);
        }
    }
}
