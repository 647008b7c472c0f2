/*
 * Checks wave spawning, the scenery slide and clean-up, and the element generators. The helpers
 * build prefabs: enemies whose child Destructable destroys the parent when it dies, root wave
 * generators with a warmup, a gap and element lists, random tables with default weights, and level
 * pieces with helper slots and an end point. The tests run the engine for measured spans of time
 * and then check the child counts, positions and destroyed objects. Near compares vectors with
 * Vector3's ==, which is an approximate comparison in the engine.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WavesSceneryTests : EngineTest
{
	static GameObject Pf(string name, string tag = "Untagged", Transform parent = null)
	{
		GameObject p = EngineHost.Prefab(name);
		p.tag = tag;
		p.transform.SetParent(parent);
		return p;
	}

	static GameObject Enemy()
	{
		// The enemy root holds no Destructable itself; its child points DestructionParent at the
		// root, so a kill removes the whole enemy.
		GameObject enemy = Pf("Enemy");
		Destructable d = Pf("Destructable", "Untagged", enemy.transform).AddComponent<Destructable>();
		d.MaxHP = 100;
		d.IsDestroyedOnDestruction = true;
		d.DestructionParent = enemy;
		return enemy;
	}

	static EnemyWaveGenerator Wave(float warmup, float gap, params GameObject[] elements)
	{
		EnemyWaveGenerator w = new GameObject("Wave").AddComponent<EnemyWaveGenerator>();
		w.RootGenerator = true;
		w.WarmupTime = warmup;
		w.WaveTimeGapInSeconds = gap;
		w.Elements = new List<GameObject>(elements);
		return w;
	}

	static RandomTable Table(GameObject owner, params GameObject[] items)
	{
		RandomTable table = owner.AddComponent<RandomTable>();
		table.Items = new List<WeightedItem>();
		foreach (GameObject item in items)
		{
			// Items keep their default weight unless a test sets one.
			table.Items.Add(new WeightedItem { Item = item });
		}
		return table;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);

	[Fact]
	public void RootWaveSpawnsScalesAndStartsNextRoot()
	{
		GameObject enemy = Enemy(), next = Pf("Next");
		next.AddComponent<EnemyWaveGenerator>();
		// With ScoreMultiplier 2 the spawned enemy's MaxHP is expected to rise from 100 to 140.
		new GameObject("Session").AddComponent<SessionTrecker>().ScoreMultiplier = 2;
		Transform level = new GameObject("Level").transform, end = new GameObject("End").transform;
		end.position = new Vector3(5, 0, 60);
		EnemyWaveGenerator wave = Wave(1f, 1.5f, enemy, enemy);
		wave.transform.position = new Vector3(0, 0, 10);
		wave.transform.SetParent(level);
		wave.NextRootTransform = end;
		// The switcher's table holds only the next prefab, so its roll always picks it.
		wave.gameObject.AddComponent<RootGeneratorSwitcher>().RootTable = Table(wave.gameObject, next);
		// Warmup is 1 s: nothing exists at 0.9 s, and the first enemy appears by 1.06 s.
		EngineHost.Run(0.9f);
		Assert.Equal(0, wave.transform.childCount);
		EngineHost.Run(0.16f);
		Transform first = wave.transform.GetChild(0);
		Assert.Equal(1, wave.transform.childCount);
		// Enemies spawn 240 behind on local z and reach local zero within 0.1 s; the second
		// arrives 1.5 s later.
		Near(new Vector3(0, 0, -240), first.localPosition);
		Assert.Equal(140, first.GetComponentInChildren<Destructable>().MaxHP);
		EngineHost.Run(0.1f);
		Near(Vector3.zero, first.localPosition);
		EngineHost.Run(1.5f);
		Assert.Equal(2, wave.transform.childCount);
		EngineHost.Run(0.5f);
		EnemyWaveGenerator started = level.GetChild("Next(Clone)").GetComponent<EnemyWaveGenerator>();
		// The next root is placed at NextRootTransform's world position under the same level
		// parent, 0.5 s after the last element.
		Near(end.position, started.transform.position);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void KillingEveryElementClearsTheWave()
	{
		SessionTrecker session = new GameObject("Session").AddComponent<SessionTrecker>();
		EnemyWaveGenerator wave = Wave(0f, 0.1f, Enemy(), Enemy());
		EngineHost.Run(0.2f);
		Destructable[] ships = wave.GetComponentsInChildren<Destructable>();
		ships[0].Damage(100);
		EngineHost.Step();
		// Killing one of two enemies leaves the multiplier at 0; killing the last raises it to 1
		// and destroys the wave.
		Assert.Equal(0, session.ScoreMultiplier);
		Assert.Equal(1, wave.transform.childCount);
		ships[1].Damage(100);
		EngineHost.Run(0.04f);
		Assert.Equal(1, session.ScoreMultiplier);
		Assert.True(wave == null);
	}

	[Fact]
	public void DelayedWaveWaitsForEmptyWaveThenRepeatsItselfFromTheStart()
	{
		GameObject drone = Pf("Drone");
		// Drones live 1 s and spawn 0.5 s apart. At 1.3 s the first is gone and the second is
		// alive, so the wave has one child and no copy yet.
		drone.AddComponent<LifetimeController>().Lifetime = 1f;
		EnemyWaveGenerator wave = Wave(0f, 0.5f, drone, drone);
		wave.DelayNextWave = true;
		// Pointing NextRootElement at itself makes the emptied wave be replaced by a fresh copy
		// that starts again from its first element.
		wave.NextRootElement = wave;
		EngineHost.Run(1.3f);
		Assert.Equal(1, wave.transform.childCount);
		Assert.Single(Object.FindObjectsOfType<EnemyWaveGenerator>());
		Assert.True(EngineHost.RunUntil(() => wave == null, 1f));
		EnemyWaveGenerator copy = Object.FindObjectOfType<EnemyWaveGenerator>();
		EngineHost.Run(0.1f);
		Assert.Equal(1, copy.transform.childCount);
		// The copy must also clear and be replaced, so exactly one generator remains.
		Assert.True(EngineHost.RunUntil(() => copy == null, 3f));
		Assert.Single(Object.FindObjectsOfType<EnemyWaveGenerator>());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WaveInhibitorPausesAndRestartsTheOtherWaves()
	{
		// Four drones 0.4 s apart, but with the inhibitor alive only three spawn in 2 s; after it
		// is destroyed the fourth appears within 0.5 s.
		GameObject drone = Pf("Drone"), sub = Pf("Sub");
		EnemyWaveGenerator subWave = sub.AddComponent<EnemyWaveGenerator>();
		subWave.WarmupTime = 0f;
		subWave.WaveTimeGapInSeconds = 0.4f;
		subWave.Elements = new List<GameObject> { drone, drone, drone, drone };
		EnemyWaveGenerator root = Wave(0f, 1.5f, sub);
		GameObject inhibitor = new GameObject("Inhibitor");
		inhibitor.transform.SetParent(root.transform);
		inhibitor.AddComponent<WaveInhibitor>();
		EngineHost.Run(2f);
		Transform spawned = root.transform.GetChild("Sub(Clone)");
		Assert.Equal(3, spawned.childCount);
		Object.Destroy(inhibitor);
		EngineHost.Run(0.5f);
		Assert.Equal(4, spawned.childCount);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RandomWaveFillsItsElementsWithOneRolledShip()
	{
		GameObject a = Pf("A"), b = Pf("B"), prefab = Pf("RandomWave");
		foreach (GameObject ship in new[] { a, b })
		{
			ship.AddComponent<LifetimeController>().Lifetime = 0.5f;
			ship.AddComponent<Animator>();
		}
		RandomWaveGenerator gen = prefab.AddComponent<RandomWaveGenerator>();
		gen.Ships = Table(prefab, a, b);
		gen.ShipSpawnCount = new Vector2(2, 5);
		gen.RootGenerator = true;
		gen.WarmupTime = 0f;
		gen.WaveTimeGapInSeconds = 0.1f;
		gen.Animator = new RuntimeAnimatorController();
		// The count and the rolled ship must already be set right after Instantiate, before any
		// frame runs.
		RandomWaveGenerator wave = (RandomWaveGenerator)Object.Instantiate(gen);
		Assert.InRange(wave.ElementsCount, 2, 5);
		Assert.All(wave.Elements, e => Assert.Same(wave.Elements[0], e));
		EngineHost.Run(1f);
		// Every element has spawned within 1 s, and each clone carries the generator's animator
		// controller.
		Assert.Equal(wave.ElementsCount, wave.transform.childCount);
		foreach (Transform ship in wave.transform)
		{
			Assert.Same(gen.Animator, ship.GetComponent<Animator>().runtimeAnimatorController);
		}
	}

	static GameObject Piece(System.Type type, GameObject element, GameObject next)
	{
		// The End helper sits 30 ahead on local z and marks where the next piece is placed; Helper
		// is a slot that generation fills.
		GameObject piece = Pf("Piece", "EnvironmentGenerator"), end = Pf("End", "Untagged", piece.transform);
		GameObject helper = Pf("Helper", "EnvironmentGenerator", piece.transform);
		helper.AddComponent<GeneratorHelper>();
		end.AddComponent<GeneratorHelper>();
		end.transform.localPosition = new Vector3(0, 0, 30);
		RootLevelGenerator g = (RootLevelGenerator)piece.AddComponent(type);
		g.Helpers = new List<Transform> { helper.transform };
		g.Elements.Add(element);
		g.RootLevelEndPoint = end.transform;
		g.NextRootElement = next;
		return piece;
	}

	static GameObject Rock(float x = 0, float z = 0, bool collider = true, GameObject obj = null)
	{
		// A passed-in object is reused, so a prefab can become a rock.
		obj = obj ?? new GameObject("Rock");
		obj.tag = "EnvironmentElement";
		obj.transform.position = new Vector3(x, 0, z);
		obj.AddComponent<MeshRenderer>();
		if (collider)
		{
			obj.AddComponent<BoxCollider>();
		}
		return obj;
	}

	static void MainCamera(Vector3 euler)
	{
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(euler);
		cam.AddComponent<Camera>();
	}

	[Fact]
	public void SceneryManagerSlidesRemovesWhatTheCameraLeftAndPlacesTheNextPiece()
	{
		MainCamera(Vector3.zero);
		GameObject rock = Rock(obj: Pf("Rock"));
		GameObject next = Piece(typeof(RandomRootElementGenerator), rock, null);
		SceneryManager manager = new GameObject("Scenery").AddComponent<SceneryManager>();
		manager.SlideSpeed = new Vector3(0, 0, -200);
		// Only the clone is parented to the manager and slides; the Piece template stays where it
		// is.
		GameObject first = (GameObject)Object.Instantiate(Piece(typeof(RootLevelGenerator), rock, next));
		first.transform.SetParent(manager.transform);
		EngineHost.Run(0.6f);
		// The manager moves at −200 per second on z from the first frame, so its z equals −200 ×
		// Time.time.
		Assert.Equal(-200f * Time.time, manager.transform.position.z, 0.01);
		// The test expects the rock's material to be red by this point.
		Assert.True(GameObject.FindGameObjectWithTag("EnvironmentElement").renderer.material.color == Color.red);
		EngineHost.Run(1.1f);
		// By 1.7 s the first piece is gone, and a single next piece sits under the manager at
		// local z 30, the first piece's end offset, with one element in its helper.
		Assert.True(first == null);
		RootLevelGenerator placed = Assert.Single(Object.FindObjectsOfType<RandomRootElementGenerator>());
		Assert.Same(manager.transform, placed.transform.parent);
		Near(new Vector3(0, 0, 30), placed.transform.localPosition);
		Assert.Same(placed.transform, placed.Helpers[0].parent);
		Assert.Equal(1, placed.Helpers[0].childCount);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void OnlyCollidersFarBehindAndOutOfViewAreRemoved()
	{
		// The camera turns 180, so it faces −z. Only the second rock is removed: it is 1000 to the
		// side, 150 along −z, and has a collider. The first stays in view, the third is only 50
		// along, and the fourth has no collider.
		MainCamera(new Vector3(0, 180, 0));
		new GameObject("Scenery").AddComponent<SceneryManager>();
		GameObject[] rocks = { Rock(0, -150), Rock(1000, -150), Rock(1000, -50), Rock(1000, -150, false) };
		EngineHost.Run(1f);
		Assert.Equal(new[] { true, false, true, true }, System.Array.ConvertAll(rocks, r => r != null));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MultiGeneratorPlacesAtHelpersAndRegeneratesInPlace()
	{
		GameObject leaf = Pf("Leaf"), nested = Pf("Nested"), b = Pf("B");
		nested.AddComponent<MultiGenerator>().Elements.Add(leaf);
		MultiGenerator gen = new GameObject("Gen").AddComponent<MultiGenerator>();
		gen.transform.position = new Vector3(0, 10, 0);
		Transform kept = new GameObject("Kept").transform, plain = new GameObject("Plain").transform;
		kept.gameObject.AddComponent<GeneratorHelper>();
		kept.SetParent(gen.transform);
		plain.SetParent(gen.transform);
		kept.localPosition = new Vector3(5, 0, 0);
		plain.localPosition = new Vector3(0, 0, 7);
		// Helpers and elements are paired by index. Nested goes to kept, the null element leaves
		// the second kept slot empty, and the two B elements beyond the helpers land at the
		// generator's own position.
		gen.Helpers = new List<Transform> { kept, kept, plain };
		gen.Elements = new List<GameObject> { nested, null, b, b };
		for (int pass = 0; pass < 2; pass++)
		{
			gen.Generate(0);
			// The plain helper has no GeneratorHelper and is removed; kept survives and is
			// refilled on each pass.
			Assert.True(plain == null);
			// the helper and two B clones: the second pass replaces both of the first's
			Assert.Equal(3, gen.transform.childCount);
			Assert.Equal(1, kept.childCount);
			Transform placed = kept.GetChild(0);
			Near(new Vector3(5, 10, 0), placed.position);
			// The nested generator puts its leaf at its own position.
			Near(placed.position, placed.GetChild(0).position);
			Near(gen.transform.position, gen.transform.GetChild("B(Clone)").position);
		}
	}

	[Fact]
	public void GenerationDeeperThanFortyThrows()
	{
		MultiGenerator gen = new GameObject("Loop").AddComponent<MultiGenerator>();
		gen.Helpers = new List<Transform>();
		// The generator lists itself as its element, so every clone generates again until the
		// depth limit throws; 42 generators exist when it stops.
		gen.Elements.Add(gen.gameObject);
		System.Exception e = Assert.Throws<System.Exception>(() => gen.Generate(0));
		Assert.Equal("Reached maximum recursion depth", e.Message);
		Assert.Equal(42, Object.FindObjectsOfType<MultiGenerator>().Length);
	}

	[Fact]
	public void RandomTableRollsByWeight()
	{
		GameObject a = Rock(obj: Pf("A")), b = Pf("B"), c = Rock(obj: Pf("C"));
		RandomElementGenerator gen = new GameObject("Gen").AddComponent<RandomElementGenerator>();
		gen.transform.position = new Vector3(1, 2, 3);
		gen.Table = Table(gen.gameObject, a, b, c);
		// Weights are a default, 0 and 3. The 80–120 window around 100 of 400 fits a default
		// weight of 1, a share of 1/4, and b never rolls.
		gen.Table.Items[1].Weight = 0;
		gen.Table.Items[2].Weight = 3;
		List<GameObject> rolls = gen.Table.RollElements(400);
		Assert.InRange(rolls.FindAll(r => r == a).Count, 80, 120);
		Assert.DoesNotContain(b, rolls);
		gen.Generate(0);
		Transform placed = gen.transform.GetChild(0);
		Near(gen.transform.position, placed.position);
		// The placed element sits at the generator's position and is expected to get a kinematic
		// Rigidbody.
		Assert.True(placed.GetComponent<Rigidbody>().isKinematic);
		gen.Table.Items.Clear();
		// An empty table rolls null, and Generate then places nothing.
		Assert.Null(gen.Table.RollElement());
		gen.Generate(0);
		Assert.Equal(0, gen.transform.childCount);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void DecorationsLandOnTheSurfaceTheirRayHits(bool box)
	{
		GameObject planet = new GameObject("Planet");
		planet.transform.position = new Vector3(7, 0, 0);
		planet.transform.localScale = Vector3.one * 100;
		// Runs once with a box collider and once with a mesh collider on a planet scaled by 100.
		if (box) planet.AddComponent<BoxCollider>(); else planet.AddComponent<MeshCollider>();
		GameObject deco = Pf("Deco");
		planet.AddComponent<DecorationGenerator>().Decorations = new List<GameObject> { deco, deco, deco };
		EngineHost.Run(0.1f);
		Near(new Vector3(7, 0, 0), planet.transform.position);
		Assert.Equal(3, planet.transform.childCount);
		foreach (Transform d in planet.transform)
		{
			Vector3 off = d.position - planet.transform.position;
			// the unit box scaled by 100: each face 50 from the center, up along the hit face's normal
			Assert.Equal(50f, Vector3.Dot(d.up, off), 0.05);
			Assert.Equal(50f, Mathf.Max(Mathf.Abs(off.x), Mathf.Max(Mathf.Abs(off.y), Mathf.Abs(off.z))), 0.05);
		}
		// Afterwards exactly one collider, of the kind added, remains, and the planet has not
		// moved.
		Assert.Single(planet.GetComponents<Collider>());
		Assert.Equal(box, planet.GetComponent<BoxCollider>() != null);
	}
}
