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

    public class InterstitialAd
    {
        private volatile bool _Loaded;

        public event EventHandler<EventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (!string.IsNullOrEmpty(AdUnitId)) { _Loaded = true; return; }
            Task.Run(() =>
            {
                Thread.Sleep(50);
                Debug.Log("[AdMob] load failed: no ad unit id");
                EventHandler<EventArgs> handler = AdFailedToLoad;
                if (handler != null) handler(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return _Loaded; }

        /// <summary>Nothing is shown: a loaded ad closes at once (on the caller's thread) and is used up.</summary>
        public void Show()
        {
            if (!_Loaded) { Debug.Log("[AdMob] Show called before the ad loaded"); return; }
            _Loaded = false;
            EventHandler<EventArgs> handler = AdClosed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
