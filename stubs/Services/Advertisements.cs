// Stand-in for Unity Ads (UnityEngine.Advertisements): nothing is shown; a show completes at once.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Switches and records that only tests (the host's part) set or read.
        /// <summary>When false, no ad is ever ready (as with no fill).</summary>
        public static bool AdsAvailable = true;
        /// <summary>The result a show completes with (default Finished).</summary>
        public static ShowResult ShowOutcome = ShowResult.Finished;
        public static int ShowCount { get; private set; }
        public static string GameId { get; private set; }
        public static bool TestMode { get; private set; }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            GameId = gameId;
            TestMode = testMode;
            isInitialized = true;
            Debug.Log("[Unity Ads] initialized: " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool isReady() { return isInitialized && AdsAvailable; }

        public static void Show(string placement, ShowOptions options)
        {
            ShowResult result = isReady() ? ShowOutcome : ShowResult.Failed;
            if (result != ShowResult.Failed) ShowCount++;
            Debug.Log("[Unity Ads] show " + (placement ?? "default") + ": " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }

        /// <summary>Test-only: back to not initialized, with the default switches.</summary>
        public static void Reset()
        {
            isInitialized = false;
            GameId = null;
            TestMode = false;
            AdsAvailable = true;
            ShowOutcome = ShowResult.Finished;
            ShowCount = 0;
        }
    }
}
