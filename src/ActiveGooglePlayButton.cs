/*
 * Shows the active or inactive sprite on the attached Image, rechecked once per second, depending
 * on whether the local social user is signed in. It also fires a child Animator's load triggers
 * when a connection starts and finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

[RequireComponent(typeof(Image))]
public class ActiveGooglePlayButton : MonoBehaviour {
    public Sprite ActiveSprite;
    public Sprite InactiveSprite;

    private Animator _Animator;

	// Use this for initialization
	void Start () {
        _Animator = GetComponentInChildren<Animator>();
        InvokeRepeating("RecheckConnection", 0f, 1f);
	}
	
    public void OnConnectButtonPressed() {
        // Starts the loading animation only when the user is not already signed in;
        // GooglePlayHandler calls OnPlayerAutchenticated to finish it.
        if (_Animator != null && !Social.localUser.authenticated){
            _Animator.SetTrigger("loadStarted");
        }
    }

    public void OnPlayerAutchenticated() {
        if(_Animator != null) {
            _Animator.SetTrigger("loadFinished");
        }
    }

    private void RecheckConnection() {
        if (Social.localUser.authenticated) {
            GetComponent<Image>().sprite = ActiveSprite;
        }
        else {
            GetComponent<Image>().sprite = InactiveSprite;
        }
    }
}
