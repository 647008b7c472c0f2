/*
 * Chooses one ad network, initializes it, shows ads on request and reports outcomes to OnAdResult
 * subscribers, to analytics and to a stats endpoint. With MEDIATED, a coroutine posts the build
 * type to that endpoint and uses the parsed reply as the network, or GOOGLE_ADMOB if the request
 * errors. ShowAd dispatches on Service to a per-network coroutine that ends in HandleResult,
 * either directly or through SDK callbacks. HandleResult acts only on the thread captured in
 * Start; results from other threads wait in a field until Update replays them, so Start must run
 * before any result arrives.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using System.Net.Sockets;
using System.Threading;
using System;
using Soomla.Store;

public class AdMediator : MonoBehaviour
{
	/// <summary>
	/// All posts go here. A mediation query sends only build_type, while requests and results add a
	/// Service field of "AdRequest" or "AdResult".
	/// </summary>
	public const string MEDIATOR_SERVICE_URL = "http://welsatogames.com/ev_stats/ad_mediator_ev.php";

	public enum AvailableAdServices
	{
		MEDIATED,
		UNITY_ADS,
		GOOGLE_ADMOB,
		CHARTBOOST,
		SUPERSONIC
	}

	public delegate void AdResultEventHandler(ShowResult adResult);
	/// <summary>
	/// Raised by HandleResult on the thread captured in Start, once per delivered outcome.
	/// </summary>
	public event AdResultEventHandler OnAdResult;

	//The Ad service that we want to display
	[SerializeField]
	private AvailableAdServices _service;

	/// <summary>
	/// The Ad service that we want to display
	/// </summary>
	public AvailableAdServices Service 
	{
		get 
		{
			return _service;
		}
		// Every assignment re-initializes, even when the value is unchanged; setting MEDIATED
		// starts another mediation request.
		set
		{
			Debug.LogError ("Service changed from "+_service + " to "+value);
			_service = value;
			InitializeService();
		}
	}
	
	//Unity Ads variables
	[System.Serializable]
	public struct UnityAdsData
	{
		public string UnityAdsGameID;
		/// <summary>
		/// Seconds ShowUnityAd waits for an ad to be ready; InitializeUnityAds replaces zero or
		/// negative values with 10.
		/// </summary>
		public float FailTimeout;
	}
	[SerializeField]
	private UnityAdsData _UnityAdsData;

	//Admob variables
	[System.Serializable]
	public struct AdMobData
	{
		public string AdUnitID;
		/// <summary>
		/// Replaced by each InitializeAdMob call. ShowAdMobAdInterstitial attaches the handlers on
		/// every show, and the first close or load failure removes them.
		/// </summary>
		public InterstitialAd _Interstitial;
	}
	[SerializeField]
	private AdMobData _AdMobData;

	//supersonic
	[System.Serializable]
	public struct SupersonicData
	{
		public string AppKey;
	}
	[SerializeField]
	private SupersonicData _SupersonicData;

	private System.Threading.Thread _MainThread;

	/// <summary>
	/// Volatile, so a flag raised by a callback on another thread is seen by Update on the main
	/// thread.
	/// </summary>
	private volatile bool _WaitForMainThread;
	private ShowResult _ResultForMainThread;

	void Start ()
	{
		// Start runs on Unity's main thread, so this is the thread HandleResult treats as the
		// place to raise events and start coroutines.
		_MainThread = System.Threading.Thread.CurrentThread;
		InitializeService ();
	}

	void Update()
	{
		if (_WaitForMainThread)
		{
			System.Threading.Thread currentThread = System.Threading.Thread.CurrentThread;
			// Update already runs on the main thread, so this check passes. Clearing the flag
			// before the call lets another result queue during it.
			if(_MainThread.Equals(currentThread))
			{
				_WaitForMainThread = false;
				HandleResult(_ResultForMainThread);
			}
		}
	}

	private void InitializeService()
	{
		Debug.LogError ("Initalize service: "+this.Service);
		// CHARTBOOST needs no setup here and does nothing, like the default branch.
		switch (Service)
		{
			case AvailableAdServices.GOOGLE_ADMOB:
				InitializeAdMob();
				break;
			case AvailableAdServices.UNITY_ADS:
				InitializeUnityAds();
				break;
			case AvailableAdServices.SUPERSONIC:
				InitializeSupersonicAds();
				break;
			case AvailableAdServices.MEDIATED:
				StartCoroutine(MediateAdService());
				break;
			case AvailableAdServices.CHARTBOOST:
				break;
			default:
				break;
		}
	}


	void OnApplicationPause(bool isPaused) 
	{
		switch(Service)
		{
			case AvailableAdServices.SUPERSONIC:
				break;
		}

	}

	private IEnumerator MediateAdService()
	{
		WWWForm form = new WWWForm();
		// The reply body is read as a service name; for example, "unity" becomes UNITY_ADS.
		form.AddField ("build_type", Debug.isDebugBuild.ToString());
		WWW www = new WWW(MEDIATOR_SERVICE_URL, form);

		yield return www;

		if (www.error != null)
		{
			Debug.Log ("webcall failed, fallback to default service");
			// The property setter initializes AdMob as part of this fallback.
			Service = AvailableAdServices.GOOGLE_ADMOB;
		}
		else
		{
			// Set through the field, so the parsed service is initialized once, here; a MEDIATED
			// answer then starts a single new round.
			_service = ParseAdServices(www.text);
			InitializeService();
			Debug.Log("Service Mediated: "+Service);
		}
	}

	/// <summary>
	/// Posts once per ShowAd call. The reply is only logged, and only in debug builds.
	/// </summary>
	private IEnumerator SubmitRequest()
	{
		WWWForm form = new WWWForm();
		form.AddField("Service","AdRequest");
		// The enum name, already uppercase, e.g. "UNITY_ADS".
		form.AddField("ServiceID",Service.ToString().ToUpper());
		form.AddField ("build_type", Debug.isDebugBuild.ToString());
		WWW www = new WWW(MEDIATOR_SERVICE_URL,form);

		yield return www;
		if (Debug.isDebugBuild)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning ("Error: "+ www.error);
			}
			else
			{
				Debug.LogWarning ("Result: "+ www.text);
			}
		}
	}

	/// <summary>
	/// Posted by HandleResult for each outcome other than Failed.
	/// </summary>
	private IEnumerator SubmitResult()
	{
		WWWForm form = new WWWForm();
		form.AddField("Service","AdResult");
		form.AddField("ServiceID",Service.ToString().ToUpper());
		form.AddField ("build_type", Debug.isDebugBuild.ToString());
		WWW www = new WWW(MEDIATOR_SERVICE_URL,form);
		
		yield return www;
		
		if (Debug.isDebugBuild)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning ("Error: "+ www.error);
			}
			else
			{
				Debug.LogWarning ("Result: "+ www.text);
			}
		}
	}


	/// <summary>
	/// Matches case-insensitively, so "admob", "Google" and "GOOGLE_ADMOB" all give GOOGLE_ADMOB.
	/// Text is not trimmed, so "unity\n" misses every branch and falls to GOOGLE_ADMOB with a
	/// warning. A null argument throws at the first ToUpper.
	/// </summary>
	public static AvailableAdServices ParseAdServices(string service)
	{
		if (service.ToUpper() == "GOOGLE_ADMOB" || service.ToUpper() == "GOOGLE" || service.ToUpper() == "ADMOB")
		{
			return AvailableAdServices.GOOGLE_ADMOB;
		}
		else if (service.ToUpper() == "UNITY_ADS" || service.ToUpper() == "UNITY")
		{
			return AvailableAdServices.UNITY_ADS;
		}
		else if (service.ToUpper() == "CHARTBOOST" || service.ToUpper() == "CHARTBOOST_ADS"
		         || service.ToUpper() == "CHART_BOOST_ADS" || service.ToUpper() == "CHART_BOOST")
		{
			return AvailableAdServices.CHARTBOOST;
		}
		else if (service.ToUpper() == "MEDIATED")
		{
			return AvailableAdServices.MEDIATED;
		}
		else if (service.ToUpper() == "SUPERSONIC")
		{
			return AvailableAdServices.SUPERSONIC;
		}
		else
		{
			Debug.LogWarning ("Unable to parse service: "+service + " using default: admob");
			return AvailableAdServices.GOOGLE_ADMOB;
		}
	}

	#region - Unity Ads

	private void InitializeUnityAds()
	{
		// An already-initialized SDK is left as it is. The second argument turns on test mode in
		// debug builds.
		if(!Advertisement.isInitialized)
		{
			Advertisement.Initialize(_UnityAdsData.UnityAdsGameID, Debug.isDebugBuild);
		}
		else
		{
			Debug.LogWarning("Unity ads already initialized!");
		}
		// Applied on every call, so a zero timeout from the inspector becomes 10 s even when the
		// SDK was set up earlier.
		if (_UnityAdsData.FailTimeout <= 0) { _UnityAdsData.FailTimeout = 10.0f; }
	}

	private void InitializeUnityAds(string gameID)
	{
		Advertisement.Initialize(gameID, Debug.isDebugBuild);
	}

	#endregion

	#region - Supersonic Ad services
	private void InitializeSupersonicAds()
	{
		Debug.Log("Supersonic agent initialized");
	}
	#endregion

	#region - AdMob
	/// <summary>
	/// Detaches from the last interstitial so it cannot call back into a destroyed mediator.
	/// </summary>
	private void OnDestroy()
	{
		if(_AdMobData._Interstitial != null)
		{
			_AdMobData._Interstitial.AdFailedToLoad -= HandleAdFailedToLoad;
			_AdMobData._Interstitial.AdClosed -= HandleAdClosed;
		}
	}
	
	private void InitializeAdMob()
	{
		Debug.Log("INITIALIZE ADMOB");

		// Creates a new instance each time; handlers on the previous instance are not moved over.
		_AdMobData._Interstitial = new InterstitialAd(_AdMobData.AdUnitID);
	}

	/// <summary>
	/// Removing a handler that is not attached has no effect, so a second call changes nothing.
	/// </summary>
	private void UnsubscribeFromAllEvents()
	{
		_AdMobData._Interstitial.AdClosed -= HandleAdClosed;
		_AdMobData._Interstitial.AdFailedToLoad -= HandleAdFailedToLoad;
	}
	
	public void HandleAdFailedToLoad(object sender, System.EventArgs args) 
	{
		// The result is reported first and the handlers detached after, so the next show starts
		// with no handlers on this interstitial.
		HandleResult(ShowResult.Failed);
		UnsubscribeFromAllEvents();
	}
	
	public void HandleAdClosed(object sender, System.EventArgs args) 
	{
		HandleResult(ShowResult.Finished);
		UnsubscribeFromAllEvents();
	}

	#endregion

	/// <summary>
	/// On the main thread, it logs, raises OnAdResult, records analytics and posts SubmitResult
	/// unless the result is Failed, so both Finished and Skipped are posted. On any other thread,
	/// it only queues the result for Update.
	/// </summary>
	public void HandleResult(ShowResult adResult)
	{
		System.Threading.Thread currentThread = System.Threading.Thread.CurrentThread;
		if(_MainThread.Equals(currentThread))
		{
			Debug.Log("Ad display result: " + adResult.ToString());

			if (OnAdResult != null)
			{
				OnAdResult(adResult);
			}

			// Caught so that an analytics failure does not stop the result from being posted.
			try
			{
				GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder()
				                                                .SetEventCategory("Ad")
				                                                .SetEventAction("AdResult")
				                                                .SetEventLabel(Service.ToString()));
			}
			catch (System.Exception ex)
			{
				Debug.LogWarning("Missing Google Analytics - Event log failed: AdResult");
			}
			if (adResult != ShowResult.Failed)
			{	
				StartCoroutine(SubmitResult());
			}
			
		}
		else
		{
			// The first queued result wins until Update clears the flag. The result is stored
			// before the flag is raised, so Update never reads an older one.
			if (!_WaitForMainThread)
			{
				_ResultForMainThread = adResult;
				_WaitForMainThread = true;
			}
		}
	}
	

	/// <summary>
	/// Analytics and SubmitRequest run on every call, including CHARTBOOST and MEDIATED, where no
	/// ad is started. AdditionalData is passed only to SUPERSONIC.
	/// </summary>
	public void ShowAd(string AdditionalData = "")
	{
		print("Show AD called_ "+ Service);
		if (Service == AvailableAdServices.UNITY_ADS)
		{
			print("Show Unity AD");
			StartCoroutine(ShowUnityAd());
		}
		else if (Service == AvailableAdServices.GOOGLE_ADMOB)
		{
			Debug.Log("Show AdMob AD");
			StartCoroutine(ShowAdMobAdInterstitial());
		}
		else if (Service == AvailableAdServices.CHARTBOOST)
		{
			Debug.LogWarning("Show Chartboost AD");
		}
		else if (Service == AvailableAdServices.SUPERSONIC)
		{
			Debug.Log("Show supersonic ad: "+AdditionalData);
			StartCoroutine(ShowSupersonicRewarded(AdditionalData));
		}
		else
		{
			print ("No definite service for ad display");
		}

		try
		{
			GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder()
			                                                .SetEventCategory("Ad")
			                                                .SetEventAction("ShowAd")
			                                                .SetEventLabel(Service.ToString()));
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("Missing Google Analytics - Event log failed: ShowAd");
		}

		StartCoroutine(SubmitRequest());
	}

	private IEnumerator ShowUnityAd()
	{
		float time = 0.0f;
		// Polls every 0.2 s; with the default 10 s timeout it gives up after about 50 polls and
		// reports Failed.
		while (!Advertisement.isReady())
		{
			if (time >= _UnityAdsData.FailTimeout)
			{
				Debug.LogError("Unity ads could not be displayed before timeout ["+_UnityAdsData.FailTimeout+"]");
				HandleResult(ShowResult.Failed);
				yield break;
			}
			Debug.Log ("-interstitial not yet loaded");
			yield return new WaitForSeconds (0.2f);
			time += 0.2f;
		}
		ShowOptions options = new ShowOptions();
		// Routed through HandleResult, which queues the result for Update if the callback runs on
		// another thread.
		options.resultCallback = 
			(result) =>
			{
				HandleResult(result);
			};
		// A null placement asks the SDK for its default placement.
		Advertisement.Show(null,options);
	}
	
	/// <summary>
	/// Builds a new request and loads on every show, then polls every 0.2 s with no timeout. A load
	/// failure reaches HandleAdFailedToLoad instead.
	/// </summary>
	private IEnumerator ShowAdMobAdInterstitial()
	{
		// Create an interstitial request.
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice("TEST_DEVICE_ID")
			.Build();
		_AdMobData._Interstitial.LoadAd(request);
		
		//HANDLE EVENTS
		_AdMobData._Interstitial.AdFailedToLoad += HandleAdFailedToLoad;
		_AdMobData._Interstitial.AdClosed += HandleAdClosed;
		
		while (!_AdMobData._Interstitial.IsLoaded())
		{
			Debug.Log ("-interstitial not yet loaded");
			yield return new WaitForSeconds (0.2f);
		}
		Debug.Log ("InterstitialAd loaded");
		// Closing the shown ad raises AdClosed, which reports Finished.
		_AdMobData._Interstitial.Show ();
	}

	private IEnumerator ShowSupersonicRewarded(string AdditionalData = "")
	{

		if (OnAdResult != null)
		{
			OnAdResult(ShowResult.Failed);
		}

		yield return new WaitForSeconds(0.2f);
	}
	
}
