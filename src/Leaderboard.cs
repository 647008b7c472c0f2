/*
 * Sends scores and fame values to two leaderboards through the Social API when the local user is
 * signed in. It also opens the platform's leaderboard and achievement screens and logs each
 * opening as an analytics event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Leaderboard : MonoBehaviour {
    public static string SCORE_LEADERBOARD_ID = "<score-leaderboard-id>";
    public static string FAME_LEADERBOARD_ID = "<fame-leaderboard-id>";

    /// <summary>
    /// Score and fame differ only in the leaderboard ID they target.
    /// </summary>
    public static void SubmitScore(long score) {
        print(">>SubmitScore");
        SubmitLeaderboard(SCORE_LEADERBOARD_ID, score);
    }

    public static void SubmitFame(long currentFame) {
        SubmitLeaderboard(FAME_LEADERBOARD_ID, currentFame);
    }

    static void SubmitLeaderboard(string leaderboard, long value) {
        // A value sent while signed out is not queued; it is dropped after a printed message, and
        // the callback only prints the outcome.
        if (Social.localUser.authenticated) {
            Social.ReportScore(value, leaderboard, (bool success) => {
                if (success) {
                    print("SUCCESS -- Score (" + value + ") submitted");
                }
                else {
                    print("FAILURE -- Score (" + value + ") not submitted");
                }
            });
        }
        else {
            print("User not authenticated - Submit not sent");
        }
    }

    public void ShowLeaderboard() {
        print("SOCIAL -- Show leaderboard");
        GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Hangar").SetEventAction("ShowLeaderboardUI"));
        // Loads the score leaderboard only to log its entries; the UI opens straight away without
        // waiting for this asynchronous callback.
        Social.LoadScores(SCORE_LEADERBOARD_ID, delegate (IScore[] scores) {
            if (scores.Length > 0) {
                Debug.Log("Got " + scores.Length + " scores");
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                Debug.Log(myScores);
            }
            else
                Debug.Log("No scores loaded: "+ SCORE_LEADERBOARD_ID);
        });

        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements() {
        GoogleAnalyticsHandler.GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Hangar").SetEventAction("ShowAchievementsUI"));
        Social.ShowAchievementsUI();
    }
}
