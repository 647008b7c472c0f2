/*
 * Plays ButtonSound on each click of this object's Button through a throwaway object. The object
 * carries AudioOptions, so the "Sound" mute setting applies, and it is removed after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Scripts/Audio/ Button Sound Player")]
[RequireComponent(typeof(Button))]
public class ButtonSoundPlayer : MonoBehaviour 
{

	public AudioClip ButtonSound;
	private static float _Volume = 0.25f;

	// Use this for initialization
	void Start () 
	{
		GetComponent<Button>().onClick.AddListener(OnButtonClicked);
	}

	private void OnButtonClicked()
	{
		GameObject soundObject = new GameObject("soundObject");
		soundObject.AddComponent<AudioSource>();
		soundObject.AddComponent<AudioOptions>().AudioTypeName = "Sound";
		DontDestroyOnLoad(soundObject);
		Destroy(soundObject,2.0f);

		// AffectedByGlobalVolume stays false on the new AudioOptions, so this fixed volume is
		// kept.
		soundObject.audio.volume = _Volume;
		soundObject.audio.clip = ButtonSound;
		soundObject.audio.Play();
	}
}
