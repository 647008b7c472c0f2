/*
 * Tests resource pickups, owners and storage, the representation oracle, and the hangar
 * generators. Owner builds a tagged ResourceOwner with a collider and empty storage, and Drop
 * turns an object into a pickup for Player holding one packet. Rep pairs a resource type with its
 * visual prefab, Note makes the notification prefab, and Near compares positions within 0.01. The
 * generator tests write upgrade levels into the store inventory and harvest times into
 * CustomPlayerPrefs, and GeneratorHandler turns these into production over elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ResourceTypes;

public class ResourcesHangarTests : EngineTest
{
	/// <summary>
	/// Name and tag are the same, and the storage starts empty and, as the storage test shows, with
	/// infinite capacity.
	/// </summary>
	static ResourceOwner Owner(string tag, Vector3 at)
	{
		GameObject obj = Make(tag, typeof(BoxCollider));
		obj.tag = tag;
		obj.transform.position = at;
		ResourceOwner owner = obj.AddComponent<ResourceOwner>();
		owner.ResourceHaul = new ResourceStorage();
		return owner;
	}

	/// <summary>
	/// The pickup's own tag is separate from PickerTag, which is always Player here; the first test
	/// tags pickups Enemy to show that only the picker tag decides.
	/// </summary>
	static ResourcePickup Drop(GameObject obj, string tag, ResourceTypes type, int amount)
	{
		obj.tag = tag;
		ResourcePickup p = obj.AddComponent<ResourcePickup>();
		p.PickerTag = "Player";
		p.DestroyOnPickup = true;
		p.Packet = new ResourcePacket(type, amount);
		return p;
	}

	static ResourceRepresentation Rep(ResourceTypes type, GameObject obj)
	{
		return new ResourceRepresentation { ResourceType = type, Representation = obj };
	}

	static ResourcePickupNotificationGUI Note()
	{
		GameObject note = EngineHost.Prefab("Note");
		ResourcePickupNotificationGUI gui = note.AddComponent<ResourcePickupNotificationGUI>();
		gui.AmountText = note.AddComponent<Text>();
		return gui;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// The actual position is printed when the check fails.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual.ToString());
	}

	[Fact]
	public void PickupGoesIntoOwnerOfItsPickerTag()
	{
		ResourceOwner player = Owner("Player", Vector3.zero), enemy = Owner("Enemy", new Vector3(20, 0, 0));
		player.ResourcePickupGuiPrefab = Note();
		// p starts on the player at the origin; q is moved onto the enemy at x 20, away from the
		// player.
		ResourcePickup p = Drop(new GameObject("P"), "Enemy", RED, 250), q = Drop(new GameObject("Q"), "Enemy", RED, 250);
		p.PickUpSound = new AudioClip();
		q.transform.position = enemy.transform.position;
		EngineHost.Run(0.2f);
		Assert.Equal(250, player.ResourceHaul.GetResource(RED));
		Assert.True(p == null);
		// The pickup sound plays on the player's audio source, and a notification shows the amount
		// and type.
		Assert.True(player.audio.isPlaying);
		Assert.Equal("+250 RED", UnityEngine.Object.FindObjectOfType<ResourcePickupNotificationGUI>().AmountText.text);
		// an owner of another tag (here the pickup's own) takes nothing and leaves it
		Assert.Equal(0, enemy.ResourceHaul.GetResource(RED));
		Assert.False(q == null);
		// one kept on pickup that touches the player again is counted once
		ResourcePickup kept = Drop(new GameObject("K"), "Enemy", GREEN, 40);
		kept.DestroyOnPickup = false;
		// z 30 takes the pickup out of contact between two touches of the player.
		foreach (float z in new[] { 0f, 30f, 0f })
		{
			kept.transform.position = new Vector3(0, 0, z);
			EngineHost.Step();
		}
		Assert.Equal(40, player.ResourceHaul.GetResource(GREEN));
		Assert.False(kept == null);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DestroyedOwnerReleasesHaulAsPickups()
	{
		GameObject drop = EngineHost.Prefab("Drop");
		// The drop prefab carries amount 0 and the tag Untagged. Released copies are expected to
		// get real amounts, the owner's tag and a scaled particle child.
		Drop(drop, "Untagged", BLUE, 0);
		EngineHost.Prefab("Glow").AddComponent<ParticleSystem>().transform.SetParent(drop.transform);
		// All three types use the same drop prefab.
		Make("Oracle").AddComponent<ResourceRepresentationOracle>().representations = new List<ResourceRepresentation> { Rep(RED, drop), Rep(BLUE, drop), Rep(GREEN, drop) };
		ResourceOwner owner = Owner("Player", Vector3.zero);
		Destructable d = owner.gameObject.AddComponent<Destructable>();
		d.MaxHP = 10;
		owner.AddResource(new ResourcePacket(RED, 1000));
		owner.AddResource(new ResourcePacket(BLUE, 5));
		owner.AddResource(new ResourcePacket(GREEN, 0));
		// drops appear where the main camera's ray through the apparent collider meets y = 0
		GameObject apparent = new GameObject("Apparent");
		apparent.transform.SetParent(owner.transform);
		apparent.transform.position = new Vector3(0, 5, 0);
		typeof(ResourceOwner).GetField("ApparentCollider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(owner, apparent.AddComponent<CameraAlignedCollider>());
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		GameObject.Find("Camera").transform.position = new Vector3(10, 15, 0);
		EngineHost.Step();
		d.Damage(10);
		// The camera at (10, 15, 0) looks through the apparent collider at (0, 5, 0) along (-10,
		// -10, 0). That line reaches y = 0 after 1.5 of that step, at (-5, 0, 0).
		Assert.All(UnityEngine.Object.FindObjectsOfType<ResourcePickup>(), p => Near(new Vector3(-5, 0, 0), p.transform.position));
		EngineHost.Run(0.2f);
		ResourcePickup[] drops = UnityEngine.Object.FindObjectsOfType<ResourcePickup>();
		// Log10 rule: 1000 splits in 3, 5 stays whole, 0 drops nothing
		Assert.Equal(new[] { 3, 1, 0 }, new[] { RED, BLUE, GREEN }.Select(t => drops.Count(p => p.Packet.ResourceType == t)));
		// The three RED drops still add up to the full 1000, and at least one is large enough to
		// scale above 1.
		Assert.Equal(1000, drops.Where(p => p.Packet.ResourceType == RED).Sum(p => p.Packet.Amount));
		Assert.Contains(drops, p => p.transform.localScale.x > 1);
		foreach (ResourcePickup p in drops)
		{
			// Scale is Log10(amount) / 2 clamped to [1, 3]: a drop of 500 gives 2.7 / 2 = 1.35,
			// while anything up to 100 stays at 1.
			float scale = Mathf.Clamp(Mathf.Log10(p.Packet.Amount) / 2, 1, 3);
			Assert.Equal(scale, p.transform.localScale.x);
			Assert.Equal(scale, p.GetComponentInChildren<ParticleSystem>().startSize);
			// Each drop takes the owner's tag, remembers the owner as OriginalSource, and is
			// thrown with a non-zero velocity.
			Assert.Equal("Player", p.tag);
			Assert.Same(owner.gameObject, p.OriginalSource);
			Assert.NotEqual(Vector3.zero, p.rigidbody.velocity);
		}
		// drained; its own drops (same tag, own source) neither go back nor vanish
		Assert.All(owner.ResourceHaul.GetResources(), r => Assert.Equal(0, r.Amount));
		Assert.Empty(EngineHost.Errors);
		// seed 12: the first of three draws takes 315 of 317, and the next may take only the 2 left
		owner.AddResource(new ResourcePacket(RED, 317));
		UnityEngine.Random.seed = 12;
		owner.ReleaseResources(d);
		// The 1000 already released are still present, so the RED pickups total 1000 + 317, and
		// the store is empty again.
		Assert.Equal(1317, UnityEngine.Object.FindObjectsOfType<ResourcePickup>().Where(p => p.Packet.ResourceType == RED).Sum(p => p.Packet.Amount));
		Assert.Equal(0, owner.ResourceHaul.GetResource(RED));
	}

	[Fact]
	public void PickupHomesOnTargetAndDriftsWithoutOne()
	{
		// homing starts at the origin; drifting starts at z 50 with no target.
		ResourcePickup homing = Drop(new GameObject("H"), "Enemy", RED, 1), drifting = Drop(new GameObject("D"), "Enemy", RED, 1);
		drifting.transform.position = new Vector3(0, 0, 50);
		GameObject target = new GameObject("T");
		target.transform.position = new Vector3(100, 5, 0);
		homing.SetTarget(target.transform, 50);
		// Ten frames of 0.02 s give 0.02 × (15 + 16 + … + 24) = 0.02 × 195 = 3.9 for homing, and
		// 0.2 × 15 = 3 toward -z for drifting.
		EngineHost.Run(0.2f);
		// 10 frames at 15, 16, ... 24 per second (x 0.9987: the heading loses its y), height kept; no target: 15 per second backwards
		Near(new Vector3(3.9f, 0, 0), homing.transform.position);
		Near(new Vector3(0, 0, 47), drifting.transform.position);
		UnityEngine.Object.DestroyImmediate(target);
		// One more frame at 24.5 per second moves 0.02 × 24.5 = 0.49, from 3.9 to 4.39.
		EngineHost.Step();
		// target lost: eases along the last heading, 25 becomes Lerp(25, 0, 0.02) = 24.5
		Near(new Vector3(4.39f, 0, 0), homing.transform.position);
	}

	[Fact]
	public void StorageCapacitiesClampAddsAndConsumes()
	{
		// A new storage has infinite capacity; consuming 800 of 500 still succeeds and leaves 0
		// rather than going negative.
		ResourceStorage s = new ResourceStorage();
		ResourcePacket red = new ResourcePacket(RED, 500);
		Assert.True(s.AddResource(red));
		Assert.True(s.ConsumeResource(new ResourcePacket(RED, 800)));
		Assert.Equal(0, s.GetResource(RED));
		s.InfiniteCapacity = false;
		// a type without a capacity entry is not storable
		Assert.False(s.AddResource(red));
		// With capacity 300, the add succeeds but is clamped to 300.
		s.SetCapacity(RED, 300);
		Assert.True(s.AddResource(red));
		Assert.Equal(300, s.GetResource(RED));
		// A capacity of -1 removes the limit, so the stored 300 grows to 800; PacketCount counts
		// whole packets, 800 / 300 = 2.
		s.SetCapacity(RED, -1);
		s.AddResource(red);
		Assert.Equal(800, s.GetResource(RED));
		Assert.Equal(2, s.PacketCount(new ResourcePacket(RED, 300)));
		// Lowering the capacity below the stored amount keeps the 800 and reports 300 - 800 = -500
		// remaining.
		s.SetCapacity(RED, 300);
		Assert.Equal(-500, s.GetRemainingResourceCapacity(RED));
		// InfiniteCapacity overrides any entry and reports int.MaxValue.
		s.InfiniteCapacity = true;
		Assert.Equal(int.MaxValue, s.GetResourceCapacity(RED));
	}

	[Fact]
	public void OracleInSceneWinsOverResourcesPrefab()
	{
		// The asset oracle maps RED to a; the scene oracle lists RED twice, b first, and instance
		// is expected to prefer the scene oracle and take its first match.
		GameObject a = EngineHost.Prefab("A"), b = EngineHost.Prefab("B"), asset = EngineHost.Prefab("Oracle");
		asset.AddComponent<ResourceRepresentationOracle>().representations = new List<ResourceRepresentation> { Rep(RED, a) };
		EngineHost.RegisterResource("Oracles/ResourceRepresentationOracle", asset);
		GameObject scene = Make("Oracle");
		scene.AddComponent<ResourceRepresentationOracle>().representations = new List<ResourceRepresentation> { Rep(RED, b), Rep(RED, a) };
		Assert.Same(b, ResourceRepresentationOracle.instance.GetResourceRepresentation(RED));
		// With the scene oracle gone, instance falls back to the prefab registered under
		// Oracles/ResourceRepresentationOracle, and a type with no entry gives null.
		UnityEngine.Object.DestroyImmediate(scene);
		Assert.Same(a, ResourceRepresentationOracle.instance.GetResourceRepresentation(RED));
		Assert.Null(ResourceRepresentationOracle.instance.GetResourceRepresentation(BLUE));
	}

	static void SetLevel(ResourceTypes type, int level, double minutesAgo)
	{
		// Takes the first id in Resource Generator containing the type name in lower case, sets
		// the upgrade level of the good it upgrades, and records the last harvest that many
		// minutes ago in local time. The date is written with DateTime.ToString and read back in
		// this test with DateTime.Parse, both in the current culture.
		string id = ShopManager.GetItemsIDsInCategory("Resource Generator").Find(i => i.Contains(type.ToString().ToLower()));
		StoreInventory.SetGoodUpgradeLevel((StoreInfo.GetItemByItemId(id) as UpgradeVG).GoodItemId, level);
		CustomPlayerPrefs.SetEntry("lastHarvest" + type.ToString().ToLower(), DateTime.Now.AddMinutes(-minutesAgo).ToString());
	}

	static void Tap(Vector2 at)
	{
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = at });
		EngineHost.Step();
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Ended, position = at });
		EngineHost.Step();
	}

	[Fact]
	public void TapOnContainerAtGeneratorViewHarvests()
	{
		SetLevel(RED, 3, 72);
		GameObject cam = Make("Camera", typeof(Camera)), view = new GameObject("View"), bar = new GameObject("Bar"), flash = Make("Flash", typeof(Animator));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		view.transform.position = new Vector3(0, 0, -5);
		flash.transform.SetParent(bar.transform);
		GameObject packet = EngineHost.Prefab("Packet");
		packet.AddComponent<Rigidbody>();
		ResourceRepresentationOracle oracle = Make("Oracle").AddComponent<ResourceRepresentationOracle>();
		oracle.representations = new List<ResourceRepresentation> { Rep(RED, packet) };
		ResourceStorageOwnerAccount account = Make("Account", typeof(ResourceStorageOwnerAccount), typeof(UnityEngine.EventSystems.EventSystem)).GetComponent<ResourceStorageOwnerAccount>();
		Text amounts = Make("Storage", typeof(Text)).GetComponent<Text>();
		amounts.gameObject.AddComponent<ResourceStorageGUI>().AmountsText = amounts;
		// The hangar is wired while inactive, so none of its components run until every field is
		// set.
		GameObject hangar = new GameObject("Hangar");
		hangar.SetActive(false);
		hangar.AddComponent<GeneratorCameraHandler>().CameraTarget = view.transform;
		HangarGeneratorHandler h = hangar.AddComponent<HangarGeneratorHandler>();
		h.ResourceRepresentations = oracle;
		h.PickupNotificationPrefab = Note();
		h.CollectResourceEffect = EngineHost.Prefab("Fx");
		h.ResourceContainers = new[] { Rep(RED, Make("Container", typeof(BoxCollider))) };
		h.ResourceBars = new[] { Rep(RED, bar) };
		hangar.SetActive(true);
		EngineHost.Step();
		// 72 minutes at level 3: 600 of the capacity 1500
		Assert.Equal(0.4f, bar.transform.localScale.y, 3);
		Vector2 centre = new Vector2(400, 300);
		// The first tap on the container only moves the camera to the generator view and harvests
		// nothing; the second tap harvests all 600.
		Tap(centre);
		Assert.Equal(view.transform.position, cam.transform.position);
		Assert.Equal(0, account.GetResource(RED));
		Tap(centre);
		Assert.Equal(600, account.GetResource(RED));
		Assert.Contains("RED: 600", amounts.text);
		// The harvest resets the stored last-harvest time to now and triggers the bar's flash
		// animation.
		Assert.True(DateTime.Now - DateTime.Parse(CustomPlayerPrefs.GetString("lastHarvestred", "")) < TimeSpan.FromMinutes(1));
		Assert.True(flash.GetComponent<Animator>().IsTriggerSet("flash"));
		Assert.Equal(view.transform.position, cam.transform.position);
		EngineHost.Run(1.55f);
		// one notification per 100 harvested
		Assert.Equal(Enumerable.Repeat("+100 RED", 6), UnityEngine.Object.FindObjectsOfType<ResourcePickupNotificationGUI>().Select(n => n.AmountText.text));
		EngineHost.Run(1.5f);
		Assert.Equal(0, bar.transform.localScale.y, 2);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void GeneratorsProduceByLevelAndTimeUpToCapacity()
	{
		// RED is at level 3 and was harvested 72 minutes ago; BLUE at level 2 and GREEN at level 0
		// were both harvested 600 minutes ago.
		SetLevel(RED, 3, 72);
		SetLevel(BLUE, 2, 600);
		SetLevel(GREEN, 0, 600);
		GeneratorHandler.InitializeGenerators();
		// 10 hours fill level 2's 1000; level 0 makes nothing; an unknown type gives -1
		Assert.Equal(600, (int)GeneratorHandler.GetCurrentAmount(RED));
		Assert.Equal(1000, GeneratorHandler.GetCurrentAmount(BLUE));
		Assert.Equal(0, GeneratorHandler.GetCurrentAmount(GREEN));
		Assert.Equal(-1, GeneratorHandler.HarvestResource((ResourceTypes)9));
		// without an account nothing is credited and production keeps accumulating
		Assert.Equal(1000, GeneratorHandler.HarvestResource(BLUE));
		Assert.Equal(1000, GeneratorHandler.GetCurrentAmount(BLUE));
		ResourceStorageOwnerAccount account = Make("Account").AddComponent<ResourceStorageOwnerAccount>();
		// With an account, the 1000 are credited and stored as ResourceFill_blue; GREEN harvests
		// 0.
		Assert.Equal(1000, GeneratorHandler.HarvestResource(BLUE));
		Assert.Equal(0, GeneratorHandler.HarvestResource(GREEN));
		Assert.Equal(1000, account.GetResource(BLUE));
		Assert.Equal(1000, CustomPlayerPrefs.GetEntry<int>("ResourceFill_blue"));
		// a new start reads the stored dates again
		GeneratorHandler.InitializeGenerators();
		// BLUE was just harvested, so almost nothing has built up; RED was never harvested and
		// still has its 600.
		Assert.True(GeneratorHandler.GetCurrentAmount(BLUE) < 1);
		Assert.Equal(600, (int)GeneratorHandler.GetCurrentAmount(RED));
	}
}
