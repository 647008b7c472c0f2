/*
 * Starts an analytics session; the static getter searches the scene for GoogleAnalyticsV3 on every
 * access.
 */
using UnityEngine;

public class GoogleAnalyticsHandler : MonoBehaviour {
	public static GoogleAnalyticsV3 GoogleAnalytics {
		get { return FindObjectOfType<GoogleAnalyticsV3>(); } 
	}
	
	void Start() {
        GoogleAnalytics.StartSession();
    }
}
