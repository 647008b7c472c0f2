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
        // A record that only tests (the host's part) read.
        public static int ShowCount { get; private set; }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("[Unity Ads] initialized: " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool isReady() { return isInitialized; }

        public static void Show(string placement, ShowOptions options)
        {
            ShowResult result = isReady() ? ShowResult.Finished : ShowResult.Failed;
            if (result != ShowResult.Failed) ShowCount++;
            Debug.Log("[Unity Ads] show " + (placement ?? "default") + ": " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }

        /// <summary>Test-only: back to not initialized, nothing shown.</summary>
        public static void Reset()
        {
            isInitialized = false;
            ShowCount = 0;
        }
    }
}
