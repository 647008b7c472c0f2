/*
 * Keeps world-space UI elements readable from either side by turning them 180 degrees about Y when
 * the main camera is on this object's forward side. On start it also logs the scores of a fixed
 * leaderboard ID.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardGUI : MonoBehaviour {

    public RectTransform[] FlippableElements;

    // Use this for initialization
    void Start () {
        Social.LoadScores("Leaderboard01", delegate (IScore[] scores) {
            if (scores.Length > 0) {
                Debug.Log("Got " + scores.Length + " scores");
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                Debug.Log(myScores);
            }
            else
                Debug.Log("No scores loaded");
        });
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Runs after every Update, so the test uses the camera position already set for this frame.
    /// </summary>
    void LateUpdate() {
        Vector3 cameraPosition = Camera.main.transform.position;

        // The y part of right × (camera − position) is negative on the forward side; for example,
        // right (1,0,0) and offset (0,0,1) give y = −1, so the elements are turned.
        if(Vector3.Cross(transform.right, (cameraPosition - transform.position)).y < 0) {
            foreach(RectTransform flippable in FlippableElements) {
                flippable.localEulerAngles = new Vector3(0f, -180f, 0f);
            }
        }
        else {
            foreach (RectTransform flippable in FlippableElements) {
                flippable.localEulerAngles = Vector3.zero;
            }
        }
    }
}
