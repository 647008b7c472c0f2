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
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            /// <summary>
            /// Build ignores EnableSavedGames and returns a configuration with no settings in this
            /// stub, whereas the plugin's builder records that saved games are enabled.
            /// </summary>
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class Score : IScore
        {
            public long value { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public string userID { get; set; }
            public DateTime date { get; set; }
        }

        private class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }

            /// <summary>
            /// Sign-in reaches no account or network in this stub: its outcome is only
            /// SignInSucceeds, and HoldSignIn parks the callback until CompleteSignIn.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                AuthenticateCount++;
                if (HoldSignIn) { _Pending.Add(callback); return; }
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

        public static bool DebugLogEnabled { get; set; }

        private static PlayGamesPlatform _Instance;
        private static readonly List<Action<bool>> _Pending = new List<Action<bool>>();
        private readonly LocalPlayer _Player = new LocalPlayer();
        private readonly Dictionary<string, List<Score>> _Scores = new Dictionary<string, List<Score>>();
        private readonly Dictionary<string, double> _Progress = new Dictionary<string, double>();

        /// <summary>
        /// The configuration is ignored here, unlike the plugin, which creates its client with it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (_Instance == null) _Instance = new PlayGamesPlatform();
            else Log("already initialized");
        }

        public static PlayGamesPlatform Instance
        {
            get { return _Instance ?? (_Instance = new PlayGamesPlatform()); }
        }

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _Player; } }

        /// <summary>
        /// Scores stay in this instance's memory and are sent nowhere, unlike the plugin, which
        /// submits them to the Play Games leaderboard.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _Player.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                if (!_Scores.ContainsKey(board)) _Scores[board] = new List<Score>();
                _Scores[board].Add(new Score { value = score, userID = LocalPlayerId, date = DateTime.Now });
            }
            Log("ReportScore " + score + " to " + board + ": " + ok);
            if (callback != null) callback(ok);
        }

        /// <summary>Progress never goes down; 100 or more unlocks the achievement.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _Player.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                _Progress[achievementID] = _Progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            }
            Log("ReportProgress " + progress + " of " + achievementID + ": " + ok);
            if (callback != null) callback(ok);
        }

        /// <summary>The stored scores of that board, highest first; none while signed out.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            if (callback != null) callback(_Player.authenticated ? GetScores(leaderboardID) : new IScore[0]);
        }

        /// <summary>
        /// Only counts the call and logs, where the plugin opens the Play Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() { LeaderboardUIOpened++; Log("leaderboard UI opened (nothing is drawn)"); }
        public void ShowAchievementsUI() { AchievementsUIOpened++; Log("achievements UI opened (nothing is drawn)"); }

        // Inspection for tests.
        public IScore[] GetScores(string leaderboardID)
        {
            List<Score> list;
            if (leaderboardID == null || !_Scores.TryGetValue(leaderboardID, out list)) return new IScore[0];
            return list.OrderByDescending(s => s.value).ToArray<IScore>();
        }

        /// <summary>The progress reported for that achievement, or null when none was.</summary>
        public double? GetProgress(string achievementID)
        {
            double p;
            return achievementID != null && _Progress.TryGetValue(achievementID, out p) ? p : (double?)null;
        }

        /// <summary>Test-only: answers the sign-in attempts held by HoldSignIn (with SignInSucceeds).</summary>
        public static void CompleteSignIn()
        {
            Action<bool>[] waiting = _Pending.ToArray();
            _Pending.Clear();
            foreach (Action<bool> callback in waiting) Instance._Player.Finish(callback);
        }

        /// <summary>Test-only: forgets the instance, its data, the switches and the records.</summary>
        public static void Reset()
        {
            if (_Instance != null && ReferenceEquals(Social.Active, _Instance)) Social.Active = null;
            _Instance = null;
            _Pending.Clear();
            SignInSucceeds = true;
            HoldSignIn = false;
            DebugLogEnabled = false;
            AuthenticateCount = LeaderboardUIOpened = AchievementsUIOpened = 0;
        }

        private static void Log(string message) { Debug.Log("[Play Games] " + message); }
    }
}
