// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): a local
// player who signs in on this machine; scores and achievement progress are kept in memory and
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool _savedGames;
            public Builder EnableSavedGames() { _savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { SavedGamesEnabled = _savedGames }; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public string userID { get; set; }
            public DateTime date { get; set; }
        }

        private class LocalPlayer : ILocalUser
        {
            public string id { get { return LocalPlayerId; } }
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                AuthenticateCount++;
                if (HoldSignIn) { _pending.Add(callback); return; }
                Finish(callback);
            }

            public void Finish(Action<bool> callback)
            {
                if (SignInSucceeds) authenticated = true;
                Log("sign-in " + (SignInSucceeds ? "succeeded" : "failed"));
                if (callback != null) callback(SignInSucceeds);
            }
        }

        public const string LocalPlayerId = "local_player";

        // Switches and records that only tests (the host's part) set or read.
        /// <summary>Whether a sign-in attempt succeeds (default true).</summary>
        public static bool SignInSucceeds = true;
        /// <summary>While true, sign-in attempts wait until CompleteSignIn is called.</summary>
        public static bool HoldSignIn;
        public static int AuthenticateCount { get; private set; }
        public static int LeaderboardUIOpened { get; private set; }
        public static int AchievementsUIOpened { get; private set; }
        public static PlayGamesClientConfiguration Configuration { get; private set; }

        public static bool DebugLogEnabled { get; set; }

        private static PlayGamesPlatform _instance;
        private static readonly List<Action<bool>> _pending = new List<Action<bool>>();
        private readonly LocalPlayer _player = new LocalPlayer();
        private readonly Dictionary<string, List<Score>> _scores = new Dictionary<string, List<Score>>();
        private readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            if (_instance == null) _instance = new PlayGamesPlatform();
            else Log("already initialized");
        }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _player; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _player.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                if (!_scores.ContainsKey(board)) _scores[board] = new List<Score>();
                _scores[board].Add(new Score { leaderboardID = board, value = score, userID = LocalPlayerId, date = DateTime.Now });
            }
            Log("ReportScore " + score + " to " + board + ": " + ok);
            if (callback != null) callback(ok);
        }

        /// <summary>Progress never goes down; 100 or more unlocks the achievement.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _player.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                _progress[achievementID] = _progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            }
            Log("ReportProgress " + progress + " of " + achievementID + ": " + ok);
            if (callback != null) callback(ok);
        }

        /// <summary>The stored scores of that board, highest first; none while signed out.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            if (callback != null) callback(_player.authenticated ? GetScores(leaderboardID) : new IScore[0]);
        }

        public void ShowLeaderboardUI() { LeaderboardUIOpened++; Log("leaderboard UI opened (nothing is drawn)"); }
        public void ShowAchievementsUI() { AchievementsUIOpened++; Log("achievements UI opened (nothing is drawn)"); }

        // Inspection for tests.
        public IScore[] GetScores(string leaderboardID)
        {
            List<Score> list;
            if (leaderboardID == null || !_scores.TryGetValue(leaderboardID, out list)) return new IScore[0];
            return list.OrderByDescending(s => s.value).ToArray<IScore>();
        }

        /// <summary>The progress reported for that achievement, or null when none was.</summary>
        public double? GetProgress(string achievementID)
        {
            double p;
            return achievementID != null && _progress.TryGetValue(achievementID, out p) ? p : (double?)null;
        }

        /// <summary>Test-only: answers the sign-in attempts held by HoldSignIn (with SignInSucceeds).</summary>
        public static void CompleteSignIn()
        {
            Action<bool>[] waiting = _pending.ToArray();
            _pending.Clear();
            foreach (Action<bool> callback in waiting) Instance._player.Finish(callback);
        }

        /// <summary>Test-only: forgets the instance, its data, the switches and the records.</summary>
        public static void Reset()
        {
            if (_instance != null && ReferenceEquals(Social.Active, _instance)) Social.Active = null;
            _instance = null;
            _pending.Clear();
            Configuration = null;
            SignInSucceeds = true;
            HoldSignIn = false;
            DebugLogEnabled = false;
            AuthenticateCount = LeaderboardUIOpened = AchievementsUIOpened = 0;
        }

        private static void Log(string message) { Debug.Log("[Play Games] " + message); }
    }
}
