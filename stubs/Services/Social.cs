// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): every call is
// answered by the active platform; until one is activated, a plain local platform that never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        string formattedValue { get; }
        string userID { get; }
        DateTime date { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    /// <summary>The platform used when none is activated: nobody signs in, nothing is stored.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        private class NobodyUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            /// <summary>
            /// Unity's own local platform marks its user as signed in and answers true; here
            /// sign-in always fails.
            /// </summary>
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        private readonly ILocalUser _User = new NobodyUser();
        public ILocalUser localUser { get { return _User; } }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
        public void ShowLeaderboardUI() { Debug.Log("Social: no platform to show a leaderboard"); }
        public void ShowAchievementsUI() { Debug.Log("Social: no platform to show achievements"); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _Active;

        /// <summary>The platform answering every call; setting null goes back to the local platform.</summary>
        public static ISocialPlatform Active
        {
            get { return _Active ?? (_Active = new LocalPlatform()); }
            set { _Active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
