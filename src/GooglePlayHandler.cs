/*
 * Sets up Play Games with saved games as the active social platform. It signs the player in on
 * start when a PlayerPrefs flag records an earlier success, and otherwise waits for a button. A
 * sign-in attempt disables the main menu start button for its duration. On success it loads
 * CustomPlayerPrefs, stores the flag and notifies the Google Play button. A failed first attempt
 * is retried once through PlayGamesPlatform.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GooglePlayHandler : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs key; a value above 0 triggers sign-in on start, and the code only ever sets it
    /// to 1.
    /// </summary>
    public static string AutoAuthenticateKey = "GoogleAuthenticated";
    public bool ShowDebugGUI = false;

    void Start() {
        InitializeGooglePlayGamesPlatform();
        AutoAuthenticationCheck();
    }

    void OnGUI() {
        if (ShowDebugGUI) {
            if (GUI.Button(new Rect(0f, 0f, 300f, 300f), "Authenticate")) {
                AuthenticatePlayer();
            }
        }
    }

    private void AutoAuthenticationCheck() {
        // GetInt returns 0 for a key that doesn't exist, so a first run never signs in on its own.
        if (PlayerPrefs.GetInt(AutoAuthenticateKey) > 0) {
            GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("MainMenu").SetEventAction("GoogleAutoAuthentication"));
            AuthenticatePlayer();
        }
    }

    /// <summary>
    /// Must run before Social calls so they go to Play Games; Activate makes it the platform behind
    /// Social.
    /// </summary>
    public static void InitializeGooglePlayGamesPlatform() {

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
                .Builder()
                .EnableSavedGames()
                .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    void OnLevelWasLoaded(int level) {

        if (level == 1) {
            CustomPlayerPrefs.Load();
        }
    }

    public void AuthenticatePlayerButton() {
        GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("MainMenu").SetEventAction("GoogleAuthenticationButton"));
        AuthenticatePlayer();
    }

    public void AuthenticatePlayer() {
        print("Authentication attempt: " + Social.localUser.authenticated);

        // The menu is found before the asynchronous sign-in so the callbacks can turn its start
        // button back on.
        MainMenuGUI mainMenu = FindObjectOfType<MainMenuGUI>();

        if(mainMenu != null) {
            mainMenu.ToggleStartButton(false);
        }

        Social.localUser.Authenticate((success) => {
            if (success) {
                print("Successful Authentication");
                ActiveGooglePlayButton playButton = FindObjectOfType<ActiveGooglePlayButton>();

                if(playButton != null) {
                    playButton.OnPlayerAutchenticated();
                }

                CustomPlayerPrefs.Load();

                SaveAuthenticationState();

                if (mainMenu != null) {
                    mainMenu.ToggleStartButton(true);
                }
            }
            else
            {
                print("Unsucessful Authentication");

                // Second attempt through the Play Games instance. The button animation ends and
                // the start button comes back whether or not it succeeds, but data and the flag
                // are saved only on success.
                PlayGamesPlatform.Instance.localUser.Authenticate((bool authenticated) => {
                    ActiveGooglePlayButton playButton = FindObjectOfType<ActiveGooglePlayButton>();

                    if (playButton != null) {
                        playButton.OnPlayerAutchenticated();
                    }

                    if (authenticated) {
                        Debug.LogWarning("Load player data");
                        CustomPlayerPrefs.Load();
                        SaveAuthenticationState();
                    }

                    if (mainMenu != null) {
                        mainMenu.ToggleStartButton(true);
                    }
                });
            }
        });
    }

    public void SaveAuthenticationState() {
        PlayerPrefs.SetInt(AutoAuthenticateKey, 1);
    }
}
