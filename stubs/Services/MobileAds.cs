// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): nothing is shown. A load with an
// ad unit id succeeds at once; a load without one fails, reported a moment later from a thread-pool
// thread, as the plugin's native callbacks arrive off the main thread. Show closes the ad at once.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>Nothing is requested from a network, so the request carries nothing.</summary>
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        /// <summary>Wall-clock delay before a failed load is reported (thread pool).</summary>
        public static int FailDelayMilliseconds = 50;

        private volatile bool _loaded;

        public event EventHandler<EventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public string AdUnitId { get; private set; }
        // Records for tests.
        public int LoadCount { get; private set; }
        public int ShowCount { get; private set; }

        public void LoadAd(AdRequest request)
        {
            LoadCount++;
            if (!string.IsNullOrEmpty(AdUnitId)) { _loaded = true; return; }
            Task.Run(() =>
            {
                Thread.Sleep(FailDelayMilliseconds);
                Debug.Log("[AdMob] load failed: no ad unit id");
                EventHandler<EventArgs> handler = AdFailedToLoad;
                if (handler != null) handler(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
            });
        }

        public bool IsLoaded() { return _loaded; }

        /// <summary>Nothing is shown: a loaded ad closes at once (on the caller's thread) and is used up.</summary>
        public void Show()
        {
            if (!_loaded) { Debug.Log("[AdMob] Show called before the ad loaded"); return; }
            _loaded = false;
            ShowCount++;
            EventHandler<EventArgs> handler = AdClosed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
