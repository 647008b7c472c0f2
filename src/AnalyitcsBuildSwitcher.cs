/*
 * Turns on at most one of the two analytics objects, the one that matches the storefront passed
 * in; any other storefront value turns both off.
 */
using UnityEngine;

public class AnalyitcsBuildSwitcher : MonoBehaviour {
    public GameObject AmazonAnalyticsRef;
    public GameObject GooglePlayAnalyiticsRef;

    [ExecuteInEditMode]
	public void SetAnalyticsActivityForBuild(AnalyticsApps storefront) {
        Debug.Log("SetAnalyticsActivityForBuild");

	    if(storefront == AnalyticsApps.AMAZON) {
            AmazonAnalyticsRef.SetActive(true);
        }
	    else {
            AmazonAnalyticsRef.SetActive(false);
        }

        if(storefront == AnalyticsApps.GOOGLE_PLAY) {
            GooglePlayAnalyiticsRef.SetActive(true);
        }
	    else {
            GooglePlayAnalyiticsRef.SetActive(false);
        }
	}
}
