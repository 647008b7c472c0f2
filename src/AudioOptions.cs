using UnityEngine;

public delegate void OnAudioSettingsChangedEventHandler();

//used to hold data about diplayable audiotypes
[System.Serializable]
public class AudioTypeData 
{
	public float Volume;
	public bool IsEnabled;
}

//use as a component to any sound so that it can be effected by audio settings
//REQUIRES audiosource

[AddComponentMenu("Scripts/Audio/Audio Options")]
[RequireComponent(typeof(AudioSource))]
public class AudioOptions : MonoBehaviour
{
	//add additional variables in this class if other audio types are desired
	private static AudioTypeData _MusicVolume;
	private static AudioTypeData _SoundVolume;

	[Tooltip("Possible values:\n - Music\n - Sound")]
	public string AudioTypeName; //only affected by the specific audio type

	public bool AffectedByGlobalVolume;
	public bool AffectedByTimeScale; //specifically setup for sound fx, not really intended for music

	private float _OriginalPitch;

	private static OnAudioSettingsChangedEventHandler _OnAudioSettingsChanged;


	#region - Static functions

	//used to initialize the audio data from the desired saving system
	public static void InitializeAudioOptions()
	{
		bool SaveInitialData = false;

		// The value is stored as "volume|enabled", for example "0.5|True"; with fewer than two
		// parts the defaults are used and saved again.
		string[] VolumeData = CustomPlayerPrefs.GetString("MusicVolume", string.Empty).Split('|');
		if (VolumeData != null && VolumeData.Length > 1)
		{
			_MusicVolume = new AudioTypeData();
			// An unparsable volume falls back to 1 while the enabled flag is still read.
			if (!float.TryParse(VolumeData[0], out _MusicVolume.Volume))
			{
				_MusicVolume.Volume = 1.0f;
			}
			// Only the text "true", in any case, enables the type; anything else disables it.
			_MusicVolume.IsEnabled = VolumeData[1].ToLower() == "true";
		}
		else
		{
			_MusicVolume = new AudioTypeData();
			_MusicVolume.Volume = 1.0f;
			_MusicVolume.IsEnabled = true;
			SaveInitialData = true;
		}
		VolumeData = CustomPlayerPrefs.GetString("SoundVolume", string.Empty).Split('|');
		if (VolumeData != null && VolumeData.Length > 1)
		{
			_SoundVolume = new AudioTypeData();
			if (!float.TryParse(VolumeData[0], out _SoundVolume.Volume))
			{
				_SoundVolume.Volume = 1.0f;
			}
			_SoundVolume.IsEnabled = VolumeData[1].ToLower() == "true";
		}
		else
		{
			_SoundVolume = new AudioTypeData();
			_SoundVolume.Volume = 1.0f;
			_SoundVolume.IsEnabled = true;
			SaveInitialData = true;
		}

		if (SaveInitialData)
		{
			SaveData();
		}
	}

	private static void SaveData()
	{
		// Both stores are written so that InitializeAudioOptions, which reads CustomPlayerPrefs,
		// finds the value again.
		PlayerPrefs.SetString("SoundVolume",_SoundVolume.Volume + "|" + _SoundVolume.IsEnabled);
		CustomPlayerPrefs.SetEntry("SoundVolume", _SoundVolume.Volume + "|" + _SoundVolume.IsEnabled);
		
		PlayerPrefs.SetString("MusicVolume",_MusicVolume.Volume + "|" + _MusicVolume.IsEnabled);
		CustomPlayerPrefs.SetEntry("MusicVolume",_MusicVolume.Volume + "|" + _MusicVolume.IsEnabled);

		PlayerPrefs.Save();
	}

	//used to adjust the volume attribute for the matching data
	public static void SetAudioVolume(string Name, float Volume)
	{
		if (GetAudioDataByName(Name) != null)
		{
			GetAudioDataByName(Name).Volume = Volume;
			SaveData();
			//raise event to update all audio objects that has the option checked
			if (_OnAudioSettingsChanged != null)
			{
				_OnAudioSettingsChanged();
			}
		}
	}

	//used to adjust the IsEnabled attribute for the matching data
	public static void SetAudioEnabled (string Name, bool Enabled)
	{
		if (GetAudioDataByName(Name) != null)
		{
			GetAudioDataByName(Name).IsEnabled = Enabled;
			SaveData();
			//raise event to update all audio objects that has the option checked
			if (_OnAudioSettingsChanged != null)
			{
				_OnAudioSettingsChanged();
			}
		}
	}

	//returns the audio type data related to the name
	public static AudioTypeData GetAudioDataByName(string Name)
	{
		//add additional ifs if additional variables are added to this class
		switch (Name.ToLower())
		{
		case "music":
			return _MusicVolume;
		case "sound":
			return _SoundVolume;
		default:
			return null;
		}
	}
	#endregion

	void Start()
	{
		// The delegate is static, so every live AudioOptions is subscribed until OnDestroy removes
		// it.
		_OnAudioSettingsChanged += OnAudioSettingsChanged;
		if (audio != null)
		{
			_OriginalPitch = audio.pitch;
		}
		SetupAudioSource();
	}

	void OnDestroy()
	{
		_OnAudioSettingsChanged -= OnAudioSettingsChanged;
	}

	void Update()
	{
		//adjust pitch
		if (audio != null && AffectedByTimeScale)
		{
			// Pitch follows the time scale but never drops below half of the original, so a paused
			// game does not reach pitch 0.
			audio.pitch = _OriginalPitch * Mathf.Max(0.5f,Time.timeScale);
		}
	}

	private void OnAudioSettingsChanged()
	{
		// The Unity null check skips objects that are already destroyed but are still on the
		// static delegate.
		if (this != null)
		{
			SetupAudioSource();
		}
	}

	//sets up the audiosource setting according to the global AudioData attached to the class
	private void SetupAudioSource()
	{
		if (audio != null)
		{
			AudioTypeData _AudioData = GetAudioDataByName(AudioTypeName);
			if (_AudioData != null)
			{
				audio.mute = !_AudioData.IsEnabled;
				if (AffectedByGlobalVolume)
				{
					audio.volume = _AudioData.Volume;
				}
			}
		}
	}

}
