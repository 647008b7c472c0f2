/*
 * Checks the audio settings and the paid storage refill. AudioOptions keeps a volume and an on/off
 * flag for each type name, stores them as "volume|enabled" strings and applies them to live
 * sources. Source builds such sources. Popup builds the templates that ResourceLoaderUtils
 * instantiates. Storage sets up capacity upgrades, credits and the blue level on an account, and
 * CalculateResourceLoad uses these to pick an info or a confirm popup and a cost. Popups and
 * Credits read back what the popups and the credit balance show afterwards.
 */
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ResourceTypes;
using Object = UnityEngine.Object;

public class SettingsRefillTests : EngineTest
{
	static AudioOptions Source(string type, bool global)
	{
		AudioOptions o = Make(type, typeof(AudioOptions)).GetComponent<AudioOptions>();
		o.AudioTypeName = type;
		o.AffectedByGlobalVolume = global;
		return o;
	}

	static GameObject Popup(string name)
	{
		GameObject p = EngineHost.Prefab(name);
		PopupGUI gui = p.AddComponent<PopupGUI>();
		// The message text sits on the popup root, and the two buttons are parented under it, so
		// they go wherever the popup goes.
		gui.MessageText = p.AddComponent<Text>();
		gui.ConfirmButton = EngineHost.Prefab("Ok").AddComponent<Button>();
		gui.CancelButton = EngineHost.Prefab("Cancel").AddComponent<Button>();
		gui.ConfirmButton.transform.SetParent(p.transform);
		gui.CancelButton.transform.SetParent(p.transform);
		return p;
	}

	// levels 1,0,2,0: capacities 1500+1000+2000+1000, so 100% costs 5500 * 10 = 55000 credits
	static ResourceStorageOwnerAccount Storage(int blue, int credits)
	{
		StoreInventory.SetGoodUpgradeLevel("capacity_blue", 1);
		StoreInventory.SetGoodUpgradeLevel("capacity_green", 2);
		// GiveItem adds to the credit balance, which each test reads back through Credits.
		StoreInventory.GiveItem("currency_credit", credits);
		ResourceStorageOwnerAccount acc = Make("Account", typeof(ResourceStorageOwnerAccount), typeof(GoogleAnalyticsV3)).GetComponent<ResourceStorageOwnerAccount>();
		acc.SetResource(BLUE, blue);
		return acc;
	}

	/// <summary>
	/// Finds only live popups, so a popup that is closed and destroyed drops out of the count.
	/// </summary>
	static PopupGUI[] Popups() => Object.FindObjectsOfType<PopupGUI>();

	static int Credits() => StoreInventory.GetItemBalance("currency_credit");

	[Fact]
	public void ButtonClickPlaysItsSoundAtOwnVolume()
	{
		// Sound is stored at 0.8 and disabled, but the click expects a volume of 0.25 with mute
		// set, so the clip plays at its own volume and only the off flag is applied.
		AudioOptions.InitializeAudioOptions();
		AudioOptions.SetAudioVolume("Sound", 0.8f);
		AudioOptions.SetAudioEnabled("Sound", false);
		AudioClip clip = new AudioClip();
		Button button = Make("Button", typeof(ButtonSoundPlayer)).GetComponent<Button>();
		button.GetComponent<ButtonSoundPlayer>().ButtonSound = clip;
		EngineHost.Step();
		button.onClick.Invoke();
		EngineHost.Step();
		AudioSource a = GameObject.Find("soundObject").audio;
		Assert.Same(clip, a.clip);
		Assert.True(a.isPlaying);
		Assert.Equal(0.25f, a.volume);
		Assert.True(a.mute);
		// The sound object must still exist at 1.9 s and be gone by 2.1 s.
		EngineHost.Run(1.9f);
		Assert.NotNull(GameObject.Find("soundObject"));
		EngineHost.Run(0.2f);
		Assert.Null(GameObject.Find("soundObject"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// With nothing stored, the defaults 1 and true are read and "1|True" is written. An unreadable
	/// volume like "x" reads as 1, "TRUE" reads as true, and the stored string is kept as it was.
	/// </summary>
	[Theory]
	[InlineData(null, 1f, true, "1|True")]
	[InlineData("0.5|False", 0.5f, false, "0.5|False")]
	[InlineData("x|TRUE", 1f, true, "x|TRUE")]
	public void InitializeReadsVolumeAndFlagOrWritesDefaults(string stored, float volume, bool enabled, string written)
	{
		if (stored != null)
		{
			CustomPlayerPrefs.SetEntry("MusicVolume", stored);
			CustomPlayerPrefs.SetEntry("SoundVolume", stored);
		}
		AudioOptions.InitializeAudioOptions();
		// The lower-case "sound" must still find Sound, so lookup by name ignores case.
		foreach (string name in new[] { "Music", "sound" })
		{
			Assert.Equal(volume, AudioOptions.GetAudioDataByName(name).Volume);
			Assert.Equal(enabled, AudioOptions.GetAudioDataByName(name).IsEnabled);
		}
		Assert.Equal(written, CustomPlayerPrefs.GetString("MusicVolume", null));
		Assert.Equal(written, CustomPlayerPrefs.GetString("SoundVolume", null));
	}

	[Fact]
	public void SettingsReachEveryLiveSourceOfTheirType()
	{
		AudioOptions.InitializeAudioOptions();
		// Music follows the global volume and sound does not, so sound keeps its 0.7 and only
		// takes the mute. Setting the unknown "Voice" type must log no error.
		AudioOptions music = Source("Music", true), sound = Source("Sound", false);
		sound.audio.volume = 0.7f;
		EngineHost.Step();
		AudioOptions.SetAudioVolume("Music", 0.4f);
		AudioOptions.SetAudioVolume("Sound", 0.1f);
		AudioOptions.SetAudioEnabled("Sound", false);
		AudioOptions.SetAudioEnabled("Voice", false);
		Assert.Equal(0.4f, music.audio.volume);
		Assert.False(music.audio.mute);
		Assert.Equal(0.7f, sound.audio.volume);
		Assert.True(sound.audio.mute);
		Assert.Equal("0.4|True", PlayerPrefs.GetString("MusicVolume"));
		// the next run, or a load after sign-in, reads them back
		CustomPlayerPrefs.Load();
		AudioOptions.InitializeAudioOptions();
		Assert.Equal(0.4f, AudioOptions.GetAudioDataByName("Music").Volume);
		Assert.True(AudioOptions.GetAudioDataByName("Music").IsEnabled);
		Assert.Equal(0.1f, AudioOptions.GetAudioDataByName("Sound").Volume);
		Assert.False(AudioOptions.GetAudioDataByName("Sound").IsEnabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PitchFollowsTimeScaleNotBelowHalf()
	{
		AudioOptions.InitializeAudioOptions();
		// The pitch is the base pitch times the time scale, floored at half: 1.2 × 0.8 = 0.96, and
		// 1.2 × max(0.2, 0.5) = 0.6. The other source ignores time scale and stays at 1.2.
		AudioOptions fx = Source("Sound", false), still = Source("Sound", false);
		fx.AffectedByTimeScale = true;
		fx.audio.pitch = still.audio.pitch = 1.2f;
		Time.timeScale = 0.8f;
		EngineHost.Step();
		Assert.Equal(0.96, fx.audio.pitch, 3);
		Assert.Equal(1.2f, still.audio.pitch);
		Time.timeScale = 0.2f;
		EngineHost.Step();
		Assert.Equal(0.6, fx.audio.pitch, 3);
	}

	[Fact]
	public void ConfirmedRefillFillsEveryTypeAndCharges()
	{
		ResourceStorageOwnerAccount acc = Storage(300, 30000);
		GameObject info = Popup("Info"), confirm = Popup("Confirm");
		// The second call must still leave a single popup after the frame.
		ResourceLoaderUtils.CalculateResourceLoad(info, confirm);
		ResourceLoaderUtils.CalculateResourceLoad(info, confirm);
		EngineHost.Step();
		PopupGUI gui = Assert.Single(Popups());
		// 74% costs 40700, less the 20% held (11000): 29700, the most that 30000 covers
		Assert.Equal("Fill the storage to 74% for 29700 credits? Your balance: 30000 credits.", gui.MessageText.text);
		Assert.Equal(29700, ResourceLoaderUtils.GetCurrentCost());
		gui.ConfirmButton.onClick.Invoke();
		EngineHost.Step();
		// Every type is filled to 74% of its capacity, e.g. 1500 × 0.74 = 1110 and 2000 × 0.74 =
		// 1480.
		Assert.Equal(new[] { 1110, 740, 1480, 740 }, Enum.GetValues<ResourceTypes>().Select(acc.GetResource));
		// 30000 − 29700 = 300 credits remain.
		Assert.Equal(300, Credits());
		Assert.Equal("Storage filled to 74% for 29700 credits.", Assert.Single(Popups()).MessageText.text);
		// The chosen fill fraction is saved as a float entry.
		Assert.Equal(0.74f, CustomPlayerPrefs.GetEntry<float>("ResourceFillAmount"));
		Assert.Contains("event:Hangar/ResourceLoad", acc.GetComponent<GoogleAnalyticsV3>().Hits);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(1500, 99999, "The storage is already full.")]
	// 21% costs 550 more than the 20% held
	[InlineData(300, 549, "Not enough credits to fill the storage.")]
	public void InfoPopupWhenFullOrTooPoor(int blue, int credits, string text)
	{
		Storage(blue, credits);
		ResourceLoaderUtils.CalculateResourceLoad(Popup("Info"), Popup("Confirm"));
		Assert.Equal(text, Assert.Single(Popups()).MessageText.text);
		Assert.Equal(0, ResourceLoaderUtils.GetCurrentCost());
		// In both cases nothing is charged and the cost stays 0.
		Assert.Equal(credits, Credits());
	}

	[Fact]
	public void ExactBalanceOffersTheFullFillAndCancelKeepsAll()
	{
		GameObject info = Popup("Info"), confirm = Popup("Confirm");
		// With no account there is no popup at all, and the cost stays 0.
		ResourceLoaderUtils.CalculateResourceLoad(info, confirm);
		Assert.Empty(Popups());
		Assert.Equal(0, ResourceLoaderUtils.GetCurrentCost());
		ResourceStorageOwnerAccount acc = Storage(0, 55000);
		ResourceLoaderUtils.CalculateResourceLoad(info, confirm);
		PopupGUI gui = Assert.Single(Popups());
		Assert.Equal("Fill the storage to 100% for 55000 credits? Your balance: 55000 credits.", gui.MessageText.text);
		gui.CancelButton.onClick.Invoke();
		EngineHost.Step();
		Assert.Empty(Popups());
		Assert.Equal(55000, Credits());
		Assert.Equal(0, acc.GetResource(RED));
		// an upgrade bought since (red 1000 to 1500) counts: 100% is 60000 now, 91% the most that 55000 covers
		StoreInventory.SetGoodUpgradeLevel("capacity_red", 1);
		// 92% of 60000 would be 55200, over the balance; 91% gives 54600.
		Assert.Equal(54600, ResourceLoaderUtils.GetCurrentCost());
	}
}
