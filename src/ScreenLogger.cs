using UnityEngine;

public class ScreenLogger : MonoBehaviour {
	public string ScreenName;

	// Use this for initialization
	void Start () {
		GoogleAnalyticsHandler.GoogleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName (ScreenName));
        // The screen is logged once in Start, and the object is removed a second later.
        Destroy(gameObject, 1); //Just prevent the top object in prefab from lagging
	}
}
