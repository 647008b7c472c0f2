/*
 * Runs ad mediation, Google Play sign-in, leaderboards, achievements and analytics components
 * inside an engine host that the tests step frame by frame. Each test's constructor starts a stub
 * mediator server, points http_proxy at it so web requests reach the stub, and creates the
 * analytics component whose recorded hits the assertions read. Dispose waits for outstanding
 * requests before clearing the proxy and stopping the server, so no request outlives it. Mediator
 * builds ad mediators and records each result with its thread, and Posted reduces the server's
 * posts to comparable strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Ads = AdMediator.AvailableAdServices;

public class ServicesJobsTests : EngineTest, IDisposable
{
	/// <summary>
	/// Records every request as a dictionary of form fields plus a "_path" entry; the tests read
	/// these through Posts.
	/// </summary>
	readonly Stubs.AdMediatorServer _Server = new Stubs.AdMediatorServer();
	readonly GoogleAnalyticsV3 _Analytics;
	readonly List<ShowResult> _Results = new List<ShowResult>();
	/// <summary>
	/// Stays at -1 until a result arrives, then holds that callback's thread id, which the tests
	/// compare with their own thread.
	/// </summary>
	int _ResultThread = -1;

	public ServicesJobsTests()
	{
		_Server.Start();
		// Set before any component is created, so all of their requests go to the stub; one test
		// overrides it with a dead port.
		Environment.SetEnvironmentVariable("http_proxy", _Server.ProxyUrl);
		_Analytics = new GameObject("Analytics").AddComponent<GoogleAnalyticsV3>();
	}

	public void Dispose()
	{
		// Waits for in-flight requests first, bounded by 5000, so a late response cannot hit a
		// stopped server or a cleared proxy.
		WWW.WaitForAll(5000);
		Environment.SetEnvironmentVariable("http_proxy", null);
		_Server.Stop();
	}

	AdMediator Mediator(Ads service, string adUnitId = null)
	{
		AdMediator ad = new GameObject("Ads").AddComponent<AdMediator>();
		// The private fields are set by name through reflection, so renaming "_service" or
		// "_AdMobData" makes GetField return null and SetValue throw at run time instead of
		// failing the build.
		FieldInfo field = typeof(AdMediator).GetField("_service", BindingFlags.NonPublic | BindingFlags.Instance);
		field.SetValue(ad, service);
		typeof(AdMediator).GetField("_AdMobData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ad, new AdMediator.AdMobData { AdUnitID = adUnitId });
		// Storing the thread lets the tests check that results come back on the test's own thread,
		// even when the ad finishes elsewhere.
		ad.OnAdResult += r => { _Results.Add(r); _ResultThread = Environment.CurrentManagedThreadId; };
		return ad;
	}

	string[] Posted()
	{
		// Only posts that carry a Service field count, and sorting removes arrival order, so a
		// request and a result give e.g. "AdRequest:UNITY_ADS", "AdResult:UNITY_ADS".
		return _Server.Posts.Where(p => p.ContainsKey("Service")).Select(p => p["Service"] + ":" + p["ServiceID"]).OrderBy(s => s).ToArray();
	}

	/// <summary>
	/// Gives the button both sprites and a child Animator, because the tests read its load triggers
	/// through GetComponentInChildren.
	/// </summary>
	static ActiveGooglePlayButton PlayButton()
	{
		ActiveGooglePlayButton button = new GameObject("PlayButton").AddComponent<ActiveGooglePlayButton>();
		button.ActiveSprite = new Sprite();
		button.InactiveSprite = new Sprite();
		GameObject child = new GameObject("Anim");
		child.transform.SetParent(button.transform);
		child.AddComponent<Animator>();
		return button;
	}

	[Fact]
	public void MediatedStartTakesTheServersServiceAndShowAdReportsIt()
	{
		AdMediator ad = Mediator(Ads.MEDIATED);
		// The mediator starts as MEDIATED and is expected to take UNITY_ADS from the stub's
		// answer; RunUntil gives up after 300f.
		Assert.True(EngineHost.RunUntil(() => ad.Service == Ads.UNITY_ADS, 300f));
		Assert.True(Advertisement.isInitialized);
		// The first post must go to the mediator URL and carry build_type "True".
		Assert.Equal(AdMediator.MEDIATOR_SERVICE_URL, _Server.Posts[0]["_path"]);
		Assert.Equal("True", _Server.Posts[0]["build_type"]);
		ad.ShowAd();
		// Waits until nothing is in flight, so the AdResult post has reached the server before the
		// assertions run.
		EngineHost.RunUntil(() => WWW.InFlight == 0, 300f);
		Assert.Equal(new[] { ShowResult.Finished }, _Results);
		Assert.Equal(Environment.CurrentManagedThreadId, _ResultThread);
		Assert.Equal(new[] { "event:Ad/AdResult/UNITY_ADS", "event:Ad/ShowAd/UNITY_ADS" }, _Analytics.Hits);
		Assert.Equal(new[] { "AdRequest:UNITY_ADS", "AdResult:UNITY_ADS" }, Posted());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MediationFallsBackToAdMobWhenTheServerCannotBeReached()
	{
		// Binds port 0 to get a free port, puts it in the proxy and then stops listening, so every
		// request fails to connect.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		AdMediator ad = Mediator(Ads.MEDIATED);
		// With the server unreachable the mediator must fall back to GOOGLE_ADMOB, and the stub
		// sees no post at all.
		Assert.True(EngineHost.RunUntil(() => ad.Service == Ads.GOOGLE_ADMOB, 300f));
		Assert.Empty(_Server.Posts);
	}

	[Fact]
	public void MediatedAnswerAsksAgainOneRequestAtATime()
	{
		// A MEDIATED answer makes the mediator ask again, so posts keep coming; the loop checks on
		// every frame that no more than one request is in flight, and it passes after four posts.
		_Server.ServiceName = "MEDIATED";
		Mediator(Ads.MEDIATED);
		// The sleep gives background responses wall-clock time to arrive between frames.
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); Assert.InRange(WWW.InFlight, 0, 1); return _Server.Posts.Count >= 4; }, 300f));
	}

	[Theory]
	[InlineData("ad-unit", ShowResult.Finished)]
	[InlineData(null, ShowResult.Failed)]
	public void AdMobResultIsReportedOnTheMainThread(string adUnitId, ShowResult expected)
	{
		// With an ad unit id the ad finishes; with null it fails, and then only the AdRequest is
		// posted, with no AdResult.
		AdMediator ad = Mediator(Ads.GOOGLE_ADMOB, adUnitId);
		// One frame lets the mediator start before ShowAd is called.
		EngineHost.Step();
		ad.ShowAd();
		// a failed load is reported from another thread some wall-clock time later
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return _Results.Count > 0 && WWW.InFlight == 0; }, 300f));
		Assert.Equal(new[] { expected }, _Results);
		Assert.Equal(Environment.CurrentManagedThreadId, _ResultThread);
		Assert.Contains("event:Ad/AdResult/GOOGLE_ADMOB", _Analytics.Hits);
		Assert.Equal(expected == ShowResult.Failed ? new[] { "AdRequest:GOOGLE_ADMOB" } : new[] { "AdRequest:GOOGLE_ADMOB", "AdResult:GOOGLE_ADMOB" }, Posted());
	}

	[Fact]
	public void ParseAdServicesReadsEachSpellingAndFallsBackToAdMob()
	{
		// Checks spellings with mixed case and underscores; any unknown text falls back to
		// GOOGLE_ADMOB.
		string[] answers = { "admob", "unity", "Chart_Boost_Ads", "Mediated", "SuperSonic", "unknown" };
		Ads[] expected = { Ads.GOOGLE_ADMOB, Ads.UNITY_ADS, Ads.CHARTBOOST, Ads.MEDIATED, Ads.SUPERSONIC, Ads.GOOGLE_ADMOB };
		Assert.Equal(expected, answers.Select(AdMediator.ParseAdServices));
	}

	[Fact]
	public void RandomAdInvokerShowsAnAdThroughTheMediator()
	{
		// The service is tagged "Adservice" for the invoker to find, and AdChance 1f makes its
		// roll always show an ad.
		Mediator(Ads.UNITY_ADS);
		GameObject service = new GameObject("AdService");
		service.tag = "Adservice";
		service.AddComponent<AdService>().AdChance = 1f;
		new GameObject("Invoker").AddComponent<RandomAdInvoker>();
		EngineHost.Step();
		EngineHost.RunUntil(() => WWW.InFlight == 0, 300f);
		Assert.Equal(1, Advertisement.ShowCount);
		Assert.Equal(new[] { ShowResult.Finished }, _Results);
		Assert.Equal(new[] { "AdRequest:UNITY_ADS", "AdResult:UNITY_ADS" }, Posted());
	}

	[Fact]
	public void RandomAdNeedsTheRollAMediatorAndNoNoAds()
	{
		// Each of three conditions must block the ad on its own: no mediator, a chance of 0, and
		// owning the no_ads item. ShowCount stays at 0 through all three.
		AdService service = new GameObject("AdService").AddComponent<AdService>();
		service.AdChance = 1f;
		Assert.False(service.RandomAdShowing());
		Mediator(Ads.UNITY_ADS);
		EngineHost.Step();
		service.AdChance = 0f;
		Assert.False(service.RandomAdShowing());
		service.AdChance = 1f;
		StoreInventory.GiveItem("no_ads", 1);
		Assert.False(service.RandomAdShowing());
		Assert.Equal(0, Advertisement.ShowCount);
	}

	[Fact]
	public void SignInButtonLocksTheStartButtonUntilSignedIn()
	{
		GooglePlayHandler handler = new GameObject("GooglePlay").AddComponent<GooglePlayHandler>();
		MainMenuGUI menu = new GameObject("Menu").AddComponent<MainMenuGUI>();
		menu.StartButton = new GameObject("Start").AddComponent<Button>();
		ActiveGooglePlayButton button = PlayButton();
		Image image = button.GetComponent<Image>();
		Animator animator = button.GetComponentInChildren<Animator>();
		// the saved file differs from memory until the sign-in loads it
		CustomPlayerPrefs.SetEntry("k", "unsaved");
		System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "customprefs.txt"), "k\tsaved\n");
		// After the first frame the Play Games platform is active, but nothing authenticates
		// because the auto key is not set.
		EngineHost.Step();
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.Equal(0, PlayGamesPlatform.AuthenticateCount);
		Assert.Same(button.InactiveSprite, image.sprite);
		button.OnConnectButtonPressed();
		// Holding the sign-in keeps it pending, so the start button can be seen locked between the
		// request and CompleteSignIn.
		PlayGamesPlatform.HoldSignIn = true;
		handler.AuthenticatePlayerButton();
		Assert.False(menu.StartButton.interactable);
		PlayGamesPlatform.CompleteSignIn();
		Assert.True(menu.StartButton.interactable);
		// A successful sign-in stores the auto key as 1, which is what makes the next start sign
		// in by itself.
		Assert.Equal(1, PlayerPrefs.GetInt(GooglePlayHandler.AutoAuthenticateKey));
		Assert.Equal("saved", CustomPlayerPrefs.GetString("k", null));
		Assert.True(animator.IsTriggerSet("loadStarted") && animator.IsTriggerSet("loadFinished"));
		Assert.Contains("event:MainMenu/GoogleAuthenticationButton", _Analytics.Hits);
		// The sprite swap is expected only after time passes, so a second of frames runs before
		// the active sprite is checked.
		EngineHost.Run(1f);
		Assert.Same(button.ActiveSprite, image.sprite);
	}

	[Fact]
	public void AutoKeySignsInAtStart()
	{
		// The key is set before the handler exists, so its start-up finds it.
		PlayerPrefs.SetInt(GooglePlayHandler.AutoAuthenticateKey, 1);
		new GameObject("GooglePlay").AddComponent<GooglePlayHandler>();
		ActiveGooglePlayButton button = PlayButton();
		EngineHost.Step();
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(new[] { "event:MainMenu/GoogleAutoAuthentication" }, _Analytics.Hits);
		button.OnConnectButtonPressed();
		// When the user is already signed in, pressing the button must not start the load
		// animation.
		Assert.False(button.GetComponentInChildren<Animator>().IsTriggerSet("loadStarted"));
	}

	[Fact]
	public void FailedSignInTriesAgainAndFreesTheStartButton()
	{
		GooglePlayHandler handler = new GameObject("GooglePlay").AddComponent<GooglePlayHandler>();
		MainMenuGUI menu = new GameObject("Menu").AddComponent<MainMenuGUI>();
		menu.StartButton = new GameObject("Start").AddComponent<Button>();
		ActiveGooglePlayButton button = PlayButton();
		EngineHost.Step();
		// One call with sign-in failing gives an AuthenticateCount of 2, which is one retry;
		// afterwards the start button is free again, the load animation is finished and the auto
		// key stays 0.
		PlayGamesPlatform.SignInSucceeds = false;
		handler.AuthenticatePlayer();
		Assert.Equal(2, PlayGamesPlatform.AuthenticateCount);
		Assert.True(menu.StartButton.interactable);
		Assert.True(button.GetComponentInChildren<Animator>().IsTriggerSet("loadFinished"));
		Assert.Equal(0, PlayerPrefs.GetInt(GooglePlayHandler.AutoAuthenticateKey));
	}

	[Fact]
	public void ScoresAreSubmittedOnlyWhenSignedInAndBoardsOpen()
	{
		Leaderboard board = new GameObject("Board").AddComponent<Leaderboard>();
		PlayGamesPlatform platform = PlayGamesPlatform.Activate();
		// This score comes before sign-in and is dropped, so only 120 reaches the score board.
		Leaderboard.SubmitScore(50);
		Social.localUser.Authenticate(null);
		Leaderboard.SubmitScore(120);
		Leaderboard.SubmitFame(7);
		board.ShowLeaderboard();
		board.ShowAchievements();
		Assert.Equal(new long[] { 120 }, platform.GetScores(Leaderboard.SCORE_LEADERBOARD_ID).Select(s => s.value));
		Assert.Equal(new long[] { 7 }, platform.GetScores(Leaderboard.FAME_LEADERBOARD_ID).Select(s => s.value));
		Assert.Equal(1, PlayGamesPlatform.LeaderboardUIOpened);
		Assert.Equal(1, PlayGamesPlatform.AchievementsUIOpened);
		Assert.Equal(new[] { "event:Hangar/ShowLeaderboardUI", "event:Hangar/ShowAchievementsUI" }, _Analytics.Hits);
	}

	[Fact]
	public void BoardLabelsTurnToFaceTheCamera()
	{
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// With the camera at z -10 the label keeps a y angle of 0; after the camera moves to z 10
		// the label turns to 180.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		LeaderboardGUI gui = new GameObject("Board").AddComponent<LeaderboardGUI>();
		GameObject label = new GameObject("Label");
		label.AddComponent<RectTransform>();
		gui.FlippableElements = new[] { (RectTransform)label.transform };
		EngineHost.Step();
		Assert.Equal(0f, label.transform.localEulerAngles.y, 3);
		cam.transform.position = new Vector3(0f, 0f, 10f);
		EngineHost.Step();
		Assert.Equal(180f, label.transform.localEulerAngles.y, 3);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DestroyedObjectCompletesItsAchievement()
	{
		// Signs in first, because progress must reach the platform for every achievement in the
		// table.
		PlayGamesPlatform platform = PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		Dictionary<AchievementSelector, string> ids = new Dictionary<AchievementSelector, string>
		{
			{ AchievementSelector.ACHIEVEMENT_ARSENAL_ID, Achievements.ACHIEVEMENT_ARSENAL_ID },
			{ AchievementSelector.ACHIEVEMENT_STAR_PILOT_ID, Achievements.ACHIEVEMENT_STAR_PILOT_ID },
			{ AchievementSelector.ACHIEVEMENT_WAR_HERO_ID, Achievements.ACHIEVEMENT_WAR_HERO_ID },
			{ AchievementSelector.ACHIEVEMENT_ECONOMY_BREAKDOWN_ID, Achievements.ACHIEVEMENT_ECONOMY_BREAKDOWN_ID },
			{ AchievementSelector.ACHIEVEMENT_OVERACHIEVER_ID, Achievements.ACHIEVEMENT_OVERACHIEVER_ID },
		};
		foreach (KeyValuePair<AchievementSelector, string> id in ids)
		{
			GameObject target = new GameObject("Target");
			target.AddComponent<DestroyAchievement>().AffectedAchievement = id.Key;
			// The test never adds Destructable; it expects DestroyAchievement to bring one with
			// it.
			Destructable destructable = target.GetComponent<Destructable>();
			// With MaxHP 2, the first hit leaves the object alive and reports no progress (null),
			// and the second hit destroys it and reports 100.0.
			destructable.MaxHP = 2;
			EngineHost.Step();
			destructable.Damage(1);
			Assert.Null(platform.GetProgress(id.Value));
			destructable.Damage(1);
			Assert.Equal(100.0, platform.GetProgress(id.Value));
		}
	}

	[Fact]
	public void AnalyticsSessionStartsAndScreenIsLoggedThenRemoved()
	{
		// The session must start and the screen must be logged on the first frame. The screen
		// object must still exist after 0.9 more seconds and be gone by about 1.02.
		new GameObject("Handler").AddComponent<GoogleAnalyticsHandler>();
		GameObject screen = new GameObject("Screen");
		screen.AddComponent<ScreenLogger>().ScreenName = "Hangar";
		EngineHost.Step();
		Assert.True(_Analytics.SessionStarted);
		Assert.Equal(new[] { "screen:Hangar" }, _Analytics.Hits);
		EngineHost.Run(0.9f);
		// The comparison uses the engine's overloaded equality, under which a destroyed object
		// equals null.
		Assert.True(screen != null);
		EngineHost.Run(0.12f);
		Assert.True(screen == null);
	}

	[Theory]
	[InlineData(AnalyticsApps.AMAZON)]
	[InlineData(AnalyticsApps.GOOGLE_PLAY)]
	public void BuildSwitcherTurnsOnOnlyTheStorefrontsAnalytics(AnalyticsApps storefront)
	{
		AnalyitcsBuildSwitcher switcher = new GameObject("Switcher").AddComponent<AnalyitcsBuildSwitcher>();
		switcher.AmazonAnalyticsRef = new GameObject("Amazon");
		switcher.GooglePlayAnalyiticsRef = new GameObject("GooglePlay");
		// Each reference starts in the opposite of the expected state, so the assertions show that
		// the switcher set both of them.
		switcher.AmazonAnalyticsRef.SetActive(storefront != AnalyticsApps.AMAZON);
		switcher.GooglePlayAnalyiticsRef.SetActive(storefront != AnalyticsApps.GOOGLE_PLAY);
		switcher.SetAnalyticsActivityForBuild(storefront);
		Assert.Equal(storefront == AnalyticsApps.AMAZON, switcher.AmazonAnalyticsRef.activeSelf);
		Assert.Equal(storefront == AnalyticsApps.GOOGLE_PLAY, switcher.GooglePlayAnalyiticsRef.activeSelf);
	}
}
