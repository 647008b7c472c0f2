/*
 * Covers job star rewards and the damage components. Job tests attach extensions to an object,
 * rely on a BaseJob being present with them, call InitializeJob, then compute or load stars. Fixed
 * supplies a reward, description and progress numbers straight from fields, Ext writes an
 * extension's private star limit and tier percentages, and ShipJob builds a four-star
 * ship-destruction job. Damage tests use Body for tagged objects with a collider and a
 * Destructable, step the engine, and check HP, events, score, effects, flashes and health bars.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobsDamageTests : EngineTest
{
	/// <summary>
	/// A Stars value of -1 reports no fixed reward; the StarTiers cases then expect the base class
	/// to grade Cur against Req by its tiers.
	/// </summary>
	class Fixed : BaseJobExtension
	{
		public int Stars = -1;
		public float Cur;
		public int Req;
		public string Desc = string.Empty;
		public BaseJob Job;
		/// <summary>
		/// Keeps the job that the base class stored in _JobRef when the extension is initialised.
		/// </summary>
		protected override void OnInitializeJobExtension() { Job = _JobRef; }
		protected override string OnGetJobDescription() { return Desc; }
		protected override bool OnGetStarReward(out int r) { r = Stars; return Stars >= 0; }
		protected override void GetDataForRewardCalculation(out float c, out int r) { c = Cur; r = Req; }
	}

	/// <summary>
	/// typeof(BaseJobExtension) is used because GetField on the derived type T would not see
	/// private fields declared on the base class.
	/// </summary>
	static T Ext<T>(GameObject obj, int max, params int[] req) where T : BaseJobExtension
	{
		T ext = obj.AddComponent<T>();
		typeof(BaseJobExtension).GetField("_MaximumStarReward", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ext, max);
		typeof(BaseJobExtension).GetField("_StarRewardRequirements", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ext, req);
		return ext;
	}

	static BaseJob ShipJob(string ship)
	{
		GameObject obj = new GameObject("Job");
		// A maximum of 4 stars, with tiers at 25, 50, 75 and 100 percent of RequiredShips 4, makes
		// each counted ship worth one star, as the save test's 2 kills for 2 stars shows.
		DestroyShipsJobExtension ext = Ext<DestroyShipsJobExtension>(obj, 4, 25, 50, 75, 100);
		ext.ShipName = ship;
		ext.RequiredShips = 4;
		ext.SetLocalization(53);
		// The job's own cap of 4 matches its extension, and InitializeJob runs without an owner
		// account.
		obj.GetComponent<BaseJob>().MaximumObtainableStars = 4;
		obj.GetComponent<BaseJob>().InitializeJob(null);
		return obj.GetComponent<BaseJob>();
	}

	[Fact]
	public void DestroyedShipIsCountedAndTracked()
	{
		// An empty ShipName is expected to count any destroyed ship; the kill reaches the job
		// through the Destructable under the NpcShipData object.
		BaseJob job = ShipJob(string.Empty);
		JobTrackerGUI tracker = new GameObject("Tracker").AddComponent<JobTrackerGUI>();
		tracker.ProgressText = new GameObject("Text").AddComponent<Text>();
		GameObject ship = new GameObject("Ship");
		ship.AddComponent<NpcShipData>().Name = "Drone";
		GameObject hull = new GameObject("Hull");
		hull.transform.SetParent(ship.transform);
		Destructable d = hull.AddComponent<Destructable>();
		d.MaxHP = 2;
		EngineHost.Step();
		d.Damage(2);
		// The tracker text is refreshed on OnLevelWasLoaded. The expected text is entry 53, set in
		// ShipJob, which is the same sentence DescriptionsOrLocalizedName gets for it, followed by
		// " *".
		EngineHost.SendMessageToAll("OnLevelWasLoaded", 1);
		Assert.Equal("The storage is already full. *", tracker.ProgressText.text);
		job.CalculateStarProgression();
		Assert.Equal(1, job.CurrentCompletion.BestStars);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void StarsFollowTheRelationAndBestNeverFalls()
	{
		// The currency extension adds no stars: ADDITIVE gives exactly 3 + 2, and LOWEST is 2, not
		// 0.
		GameObject obj = new GameObject("Job");
		obj.AddComponent<Fixed>().Stars = 3;
		obj.AddComponent<Fixed>().Stars = 2;
		obj.AddComponent<CurrencyRewardJobExtension>();
		BaseJob job = obj.GetComponent<BaseJob>();
		job.MaximumObtainableStars = 3;
		job.InitializeJob(obj.AddComponent<JobOwnerAccount>());
		// 3 + 2 = 5; the average 2.5 rounds to even
		int[] expected = { 5, 3, 2, 2 };
		JobExtensionRewardRelation[] modes = { JobExtensionRewardRelation.ADDITIVE, JobExtensionRewardRelation.HIGHEST, JobExtensionRewardRelation.LOWEST, JobExtensionRewardRelation.AVERAGE };
		for (int i = 0; i < modes.Length; i++)
		{
			// ADDITIVE runs first and sets BestStars to 5, which the later, lower relations never
			// reduce; the job's maximum of 3 does not cap it.
			job.ExtensionRewardRelation = modes[i];
			job.CalculateStarProgression();
			Assert.Equal(expected[i], job.CurrentCompletion.CurrentStars);
			Assert.Equal(5, job.CurrentCompletion.BestStars);
		}
	}

	[Theory]
	// tiers 0.3 0.6 0.9
	[InlineData(new[] { 30, 60, 90 }, 89f, 2)]
	// tiers 0.5 0.667 0.833
	[InlineData(new[] { 50 }, 84f, 3)]
	// tiers 0.33 0.4975 0.665
	[InlineData(new int[0], 50f, 2)]
	public void StarTiers(int[] req, float cur, int stars)
	{
		// A star is earned for each tier that Cur / Req reaches. 0.89 passes 0.3 and 0.6 but not
		// 0.9, giving 2; 0.84 passes 0.5, 0.667 and 0.833, giving 3; 0.5 passes 0.33 and 0.4975,
		// giving 2.
		Fixed ext = Ext<Fixed>(new GameObject("Job"), 3, req);
		ext.Cur = cur;
		ext.Req = 100;
		Assert.Equal(stars, ext.GetStarReward());
		// 0/0 earns nothing, x/0 every tier
		ext.Req = 0;
		Assert.Equal(3, ext.GetStarReward());
		ext.Cur = 0;
		Assert.Equal(0, ext.GetStarReward());
	}

	[Fact]
	public void DescriptionsOrLocalizedName()
	{
		GameObject obj = new GameObject("Job");
		obj.AddComponent<Fixed>();
		BaseJob job = obj.GetComponent<BaseJob>();
		// With one extension whose description is empty, the job falls back to its localized name,
		// entry 52.
		job.LocalizedJobName = 52;
		job.InitializeJob(null);
		Assert.Equal(new[] { "Not enough credits to fill the storage." }, job.GetJobDescriptions());
		obj = new GameObject("Job");
		// Each extension's description is split on "|", and the parts are listed in component
		// order.
		obj.AddComponent<Fixed>().Desc = "A|B";
		obj.AddComponent<CurrencyRewardJobExtension>().SetLocalization(53);
		obj.AddComponent<Fixed>().Desc = "C";
		job = obj.GetComponent<BaseJob>();
		job.InitializeJob(null);
		Assert.Equal(new[] { "A", "B", "The storage is already full.", "C" }, job.GetJobDescriptions());
	}

	[Fact]
	public void SaveAndLoadKeepTheCount()
	{
		// Three messages, two of them for Drone, count 2 of the required 4 ships and give 2 stars.
		BaseJob job = ShipJob("Drone");
		NpcShipData drone = new GameObject("D").AddComponent<NpcShipData>();
		drone.Name = "Drone";
		NpcShipData other = new GameObject("O").AddComponent<NpcShipData>();
		other.Name = "Other";
		job.BroadcastMessage("OnShipDestructed", drone);
		job.BroadcastMessage("OnShipDestructed", other);
		job.BroadcastMessage("OnShipDestructed", drone);
		job.CalculateStarProgression();
		string saved = job.SaveJobToString();
		// The saved text ends with the job data: the best stars and one count per ship name.
		Assert.EndsWith("<JobData BestStars=\"2\"><DestroyedShips ShipName=\"Drone\" Count=\"2\" /></JobData>", saved);
		BaseJob loaded = ShipJob("Drone");
		loaded.LoadJobFromString(saved);
		Assert.Equal(2, loaded.CurrentCompletion.CurrentStars);
		Assert.Equal(2, loaded.CurrentCompletion.BestStars);
		// Loading takes the stored BestStars 4 as it is and reads only the entry matching the
		// job's ship name, whose count of 1 gives 1 current star.
		loaded.LoadJobFromString("<JobData BestStars=\"4\"><DestroyedShips ShipName=\"Other\" Count=\"3\" /><DestroyedShips ShipName=\"Drone\" Count=\"1\" /></JobData>");
		Assert.Equal(1, loaded.CurrentCompletion.CurrentStars);
		Assert.Equal(4, loaded.CurrentCompletion.BestStars);
		BaseJob none = ShipJob("Boss");
		// A Boss job finds no matching entry in data saved for Drone and has 0 stars.
		none.LoadJobFromString(saved);
		Assert.Equal(0, none.CurrentCompletion.CurrentStars);
	}

	/// <summary>
	/// Makes a tagged object at (x, 0, 0) with a BoxCollider and a Destructable of the given max
	/// HP.
	/// </summary>
	static Destructable Body(string name, string tag, float x, int hp)
	{
		GameObject obj = new GameObject(name);
		obj.tag = tag;
		obj.transform.position = new Vector3(x, 0, 0);
		obj.AddComponent<BoxCollider>();
		Destructable d = obj.AddComponent<Destructable>();
		d.MaxHP = hp;
		return d;
	}

	[Fact]
	public void ContactDestroysEnemyAndScores()
	{
		SessionTrecker session = new GameObject("Session").AddComponent<SessionTrecker>();
		session.ScoreMultiplier = 2;
		new GameObject("Account").AddComponent<JobOwnerAccount>().Fame = 100;
		GameObject enemy = new GameObject("Enemy");
		Transform effects = new GameObject("Effects").transform;
		// The hull (HP 2) at x 0 overlaps both the player at 0.5 and the friend at -0.9. Only the
		// differently tagged player is expected to take damage, dropping from 5 to 3, while the
		// hull is destroyed.
		Destructable hull = Body("Hull", "Enemy", 0f, 2);
		hull.transform.SetParent(enemy.transform);
		hull.IsDestroyedOnDestruction = true;
		hull.DestructionEffect = EngineHost.Prefab("Boom");
		hull.DestructionEffectParent = effects;
		// DestructionParent makes the whole enemy go, not only the hull, and the effect copy is
		// parented to Effects.
		hull.DestructionParent = enemy;
		hull.gameObject.AddComponent<ScoreOnDestroy>().Score = 10;
		Destructable player = Body("Player", "Player", 0.5f, 5);
		player.gameObject.AddComponent<Rigidbody>();
		Destructable friend = Body("Friend", "Enemy", -0.9f, 5);
		friend.gameObject.AddComponent<Rigidbody>();
		EngineHost.Run(1f);
		Assert.True(enemy == null);
		Assert.Equal(3, player.HP);
		Assert.Equal(5, friend.HP);
		Assert.Equal(1, effects.childCount);
		Assert.Equal("Boom(Clone)", effects.GetChild(0).name);
		// 10 * (lifetime 1 + 100 fame / 100 + session 2)
		Assert.Equal(40UL, session.ScorePoints);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DamageHealInvulnerabilityAndEvents()
	{
		SessionTrecker session = new GameObject("Session").AddComponent<SessionTrecker>();
		Destructable d = Body("Ship", "Enemy", 0f, 3);
		d.gameObject.AddComponent<ScoreOnDestroy>().Score = 10;
		d.OnDamageSound = new AudioClip();
		Animator anim = d.gameObject.AddComponent<Animator>();
		DestructionAnimationHandler handler = d.gameObject.AddComponent<DestructionAnimationHandler>();
		handler.WatchedDestructable = d;
		handler.AnimatorController = anim;
		handler.AnimationToPlay = "Die";
		EngineHost.Step();
		List<string> log = new List<string>();
		d.OnDamage += (s, n) => log.Add("d" + n);
		d.OnHeal += (s, n) => log.Add("h" + n);
		d.OnDestruction += s => log.Add("x");
		// Damage 5 on 3 HP is reported as 3 and triggers destruction. It is expected to play the
		// death animation and put the damage sound on an AudioSource that the test never added.
		d.Damage(5);
		Assert.Equal("Die", anim.LastCrossFade);
		Assert.Same(d.OnDamageSound, d.GetComponent<AudioSource>().clip);
		d.Heal(10);
		d.Damage(1);
		d.ToggleInvulnerablity(true);
		d.Damage(1);
		d.Heal(1);
		d.ToggleInvulnerablity(false);
		d.SetInvoulnerability(0.5f);
		d.Damage(1);
		Assert.True(d.IsInvulnerable);
		EngineHost.Run(0.6f);
		d.Damage(1);
		// Trace: Heal 10 restores only the 3 missing; Damage 1 leaves 2; while invulnerable the
		// hit is dropped, but Heal 1 still brings HP to 3; the 0.5 s invulnerability blocks one
		// hit and has ended by 0.6 s, leaving 2.
		Assert.Equal(new[] { "d3", "x", "h3", "d1", "h1", "d1" }, log);
		Assert.Equal(2, d.HP);
		// The score of 10 is credited once, at the destruction, with no account or multiplier set.
		Assert.Equal(10UL, session.ScorePoints);
		// OnDestroyed fires when the object is actually removed, one step after Destroy.
		d.OnDestroyed += s => log.Add("gone");
		Object.Destroy(d.gameObject);
		EngineHost.Step();
		Assert.Equal("gone", log[log.Count - 1]);
	}

	[Fact]
	public void FlashesRestoreTheColour()
	{
		Destructable d = Body("Ship", "Enemy", 0f, 3);
		d.gameObject.AddComponent<MeshRenderer>();
		DamageFlasher flasher = d.gameObject.AddComponent<DamageFlasher>();
		flasher.DamageTarget = d;
		flasher.FlashTime = 0.1f;
		flasher.DamageFlashColor = Color.red;
		flasher.HealFlashColor = Color.green;
		GameObject debug = new GameObject("Debug");
		debug.AddComponent<MeshRenderer>();
		DEBUG_Destructor destructor = debug.AddComponent<DEBUG_Destructor>();
		destructor.DamageTarget = d;
		destructor.DamageColor = Color.red;
		EngineHost.Step();
		// One hit sets both colours: the flasher's DamageFlashColor on the Destructable's
		// renderer, and the debug destructor's DamageColor on its own renderer.
		d.Damage(1);
		Assert.Equal(Color.red, d.renderer.material.color);
		Assert.Equal(Color.red, debug.renderer.material.color);
		// The flasher restores white after its FlashTime of 0.1 s; the debug colour takes longer.
		EngineHost.Run(0.12f);
		Assert.Equal(Color.white, d.renderer.material.color);
		EngineHost.Run(1f);
		// 40 steps of 1/40 fade back to within float error of the start
		Assert.True(debug.renderer.material.color == Color.white);
		d.Heal(1);
		// Healing flashes HealFlashColor instead.
		Assert.Equal(Color.green, d.renderer.material.color);
		EngineHost.Run(0.12f);
		Assert.Equal(Color.white, d.renderer.material.color);
	}

	[Fact]
	public void HealthBarFollowsAndGoesAway()
	{
		GameObject bar = EngineHost.Prefab("Bar");
		bar.AddComponent<HealthBarGUI>().Fill = bar.AddComponent<Image>();
		GameObject prefab = EngineHost.Prefab("Enemy");
		DestructableHealthWatcher watcher = prefab.AddComponent<DestructableHealthWatcher>();
		watcher.EnemyHealthBarPrefab = bar.GetComponent<HealthBarGUI>();
		watcher.HealthBarOffset = Vector3.up;
		watcher.Scale = 2f;
		prefab.GetComponent<Destructable>().MaxHP = 4;
		// The enemy is placed at (5, 0, 0) and gets MaxHP 4 through the prefab.
		GameObject enemy = Object.Instantiate(prefab, new Vector3(5, 0, 0), Quaternion.identity) as GameObject;
		EngineHost.Step();
		enemy.GetComponent<Destructable>().Damage(1);
		EngineHost.Step();
		HealthBarGUI gui = Object.FindObjectOfType<HealthBarGUI>();
		// 1 damage out of 4 leaves a fill of 0.75. The bar sits at the enemy's position plus
		// HealthBarOffset and is scaled by Scale 2.
		Assert.Equal(0.75f, gui.Fill.fillAmount);
		Assert.Equal(new Vector3(5, 1, 0), gui.transform.position);
		Assert.Equal(Vector3.one * 2f, gui.transform.localScale);
		// Disabling the watcher is expected to destroy its bar.
		enemy.GetComponent<DestructableHealthWatcher>().enabled = false;
		EngineHost.Step();
		Assert.Null(Object.FindObjectOfType<HealthBarGUI>());
	}
}
