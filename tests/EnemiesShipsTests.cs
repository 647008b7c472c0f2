/*
 * Drives enemy and ship components through the hosted engine. Each test builds objects in code,
 * writes private fields by reflection where needed, and advances time with EngineHost.Step, Run or
 * RunUntil. It then asserts on component state, spawned objects and EngineHost.Errors. Set writes
 * a non-public field, Gun hangs a tagged Weapon under an owner, and Shots counts live shots by
 * tag, which works because the auto-fire test expects each shot to carry its weapon's tag. Most
 * tests change a flag or level, step once, then compare several values at once as an array.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemiesShipsTests : EngineTest
{
	/// <summary>
	/// GetField with NonPublic | Instance does not see private fields declared on a base type; a
	/// wrong name gives null, so SetValue then throws NullReferenceException.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	/// <summary>
	/// The child gets the tag as both name and tag. SetParent with worldPositionStays false keeps
	/// its zero local position, so it sits at the owner's position, which is why every shot is
	/// expected at z 5.
	/// </summary>
	static Weapon Gun(GameObject owner, string tag, GameObject shot, float cooldown)
	{
		GameObject gun = new GameObject(tag);
		gun.tag = tag;
		gun.transform.SetParent(owner.transform, false);
		Weapon weapon = gun.AddComponent<Weapon>();
		weapon.Projectile = shot;
		weapon.Cooldown = cooldown;
		return weapon;
	}

	static int Shots(string tag)
	{
		// The shot prefab is never tagged here, so it cannot be counted under A or B.
		return System.Array.FindAll(Object.FindObjectsOfType<DamageFunctionality>(), d => d.tag == tag).Length;
	}

	[Fact]
	public void EnemyAutoFiresPrimaryAndListedWeapons()
	{
		// Weapon A (cooldown 0.25) is index 0 and fires without being listed; B (cooldown 0.5)
		// fires because index 1 is in AutoFireIndices.
		GameObject shot = EngineHost.Prefab("Shot");
		shot.AddComponent<DamageFunctionality>();
		GameObject enemy = new GameObject("Enemy");
		enemy.transform.position = new Vector3(0f, 0f, 5f);
		WeaponUser user = enemy.AddComponent<WeaponUser>();
		user.AvailableWeapons.Add(Gun(enemy, "A", shot, 0.25f));
		user.AvailableWeapons.Add(Gun(enemy, "B", shot, 0.5f));
		AnimatedEnemyController controller = enemy.AddComponent<AnimatedEnemyController>();
		// Set only reaches non-public fields, so this line depends on WeaponUserRef staying
		// non-public.
		Set(controller, "WeaponUserRef", user);
		controller.AutoFire = true;
		controller.AutoFireIndices.Add(1);
		EngineHost.Run(0.9f);
		// A at 0.02, 0.27, 0.52, 0.77; B at 0.02, 0.52
		Assert.Equal(4, Shots("A"));
		Assert.Equal(2, Shots("B"));
		Assert.All(Object.FindObjectsOfType<DamageFunctionality>(), d => Assert.Equal(5f, d.transform.position.z));
		controller.AutoFire = false;
		// Toggling removes a listed index and adds a missing one: 1 goes out, 0 comes in, leaving
		// exactly [0].
		controller.ToggleSpecificWeapon(1);
		controller.ToggleSpecificWeapon(0);
		Assert.Equal(new[] { 0 }, controller.AutoFireIndices);
		// With AutoFire off, the listed index 0 still fires. After its 0.77 shot it is ready at
		// 1.02 and 1.27, both before 1.4, so A goes from 4 to 6 while B stays at 2.
		EngineHost.Run(0.5f);
		Assert.Equal(6, Shots("A"));
		Assert.Equal(2, Shots("B"));
		// A controller with no WeaponUser ignores the toggle instead of adding index 0, and
		// nothing is logged as an error.
		AnimatedEnemyController unarmed = new GameObject("Unarmed").AddComponent<AnimatedEnemyController>();
		unarmed.ToggleSpecificWeapon(0);
		Assert.Empty(unarmed.AutoFireIndices);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ActivityFlagDrivesInvulnerabilityFireAndAim()
	{
		EnemyActivityController activity = new GameObject("Enemy").AddComponent<EnemyActivityController>();
		GameObject body = Make("Body", typeof(Destructable), typeof(AnimatedEnemyController), typeof(WeaponAimController));
		body.transform.SetParent(activity.transform);
		Destructable hull = body.GetComponent<Destructable>();
		AnimatedEnemyController fire = body.GetComponent<AnimatedEnemyController>();
		WeaponAimController aim = body.GetComponent<WeaponAimController>();
		// Each flag opts one kind of child component into following ToggleActivity; all three are
		// turned on here.
		Set(activity, "_ToggleInvulnerablity", true);
		Set(activity, "_ToggleAnimatedEnemyController", true);
		Set(activity, "_ToggleAimController", true);
		fire.AutoFire = true;
		// ToggleActivity is still false, so the first Update forces the inactive state and clears
		// the AutoFire set above.
		EngineHost.Step();
		Assert.Equal(new[] { true, false, false }, new[] { hull.IsInvulnerable, fire.AutoFire, aim.enabled });
		activity.ToggleActivity = true;
		EngineHost.Step();
		Assert.Equal(new[] { false, true, true }, new[] { hull.IsInvulnerable, fire.AutoFire, aim.enabled });
		// a toggle that is off leaves its component alone
		Set(activity, "_ToggleAimController", false);
		activity.ToggleActivity = false;
		EngineHost.Step();
		Assert.Equal(new[] { true, false, true }, new[] { hull.IsInvulnerable, fire.AutoFire, aim.enabled });
		// a mode set by another part of the game holds past the next Update
		activity.ToggleActivityMode(true);
		EngineHost.Step();
		Assert.Equal(new[] { false, true, true }, new[] { hull.IsInvulnerable, fire.AutoFire, aim.enabled });
	}

	[Theory]
	[InlineData(true, 219)] // the comment's example: fame 100 gives lifetime multiplier 2, session multiplier 3
	[InlineData(false, 110)] // no account and no tracker: lifetime multiplier 1 only
	public void EnemyHealthScalesWithFameAndSession(bool accounts, int expected)
	{
		if (accounts)
		{
			new GameObject("Account").AddComponent<JobOwnerAccount>().Fame = 100;
			new GameObject("Session").AddComponent<SessionTrecker>().ScoreMultiplier = 3;
		}
		// Adding EnemyHealthScaler is expected to bring a Destructable with it, which GetComponent
		// then returns.
		Destructable hull = new GameObject("Enemy").AddComponent<EnemyHealthScaler>().GetComponent<Destructable>();
		hull.MaxHP = 100;
		// One Update applies the scaling, and HP is expected to be refilled to the scaled MaxHP
		// rather than left at 100.
		EngineHost.Step();
		Assert.Equal(expected, hull.MaxHP);
		Assert.Equal(expected, hull.HP);
	}

	[Fact]
	public void EnvironmentEnemyWaitsForItsScenery()
	{
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		// The scenery slides at -10 on z. The root level is its child, with its end point at z 5,
		// where the required environment is expected to appear.
		SceneryManager scenery = new GameObject("Scenery").AddComponent<SceneryManager>();
		scenery.SlideSpeed = new Vector3(0f, 0f, -10f);
		RootLevelGenerator root = new GameObject("Root").AddComponent<RootLevelGenerator>();
		root.transform.SetParent(scenery.transform);
		root.transform.position = new Vector3(0f, 0f, 5f);
		root.RootLevelEndPoint = root.transform;
		GameObject prefab = EngineHost.Prefab("Enemy");
		prefab.AddComponent<EnvironmentDependentEnemy>().RequiredEnvironment = EngineHost.Prefab("Environment");
		// Instantiating an EnvironmentDependentEnemy is expected to place a copy of its
		// environment, carrying an EnemySpecificEnvironmentHandler, under the scenery, and to keep
		// the enemy inactive.
		GameObject enemy = (GameObject)Object.Instantiate(prefab);
		EnemySpecificEnvironmentHandler handler = scenery.GetComponentInChildren<EnemySpecificEnvironmentHandler>();
		GameObject environment = handler.gameObject;
		Assert.Equal(5f, environment.transform.position.z, 3);
		Assert.False(enemy.activeSelf);
		// from z 5 to -10 at 10 per second
		Assert.True(EngineHost.RunUntil(() => enemy.activeSelf, 3f));
		// That distance takes 1.5 s; the range allows for the frame step.
		Assert.InRange(Time.time, 1.45f, 1.55f);
		// While the enemy is active, the scenery is expected to stand still.
		Assert.Equal(Vector3.zero, scenery.SlideSpeed);
		// Destroying the enemy is expected to restore the slide speed and remove the handler
		// component, while the environment object itself remains.
		Object.Destroy(enemy);
		EngineHost.Run(0.04f);
		Assert.Equal(new Vector3(0f, 0f, -10f), scenery.SlideSpeed);
		Assert.True(handler == null && environment != null);
		// an enemy gone before its environment arrives leaves the scenery's speed alone
		root.transform.position = new Vector3(0f, 0f, 5f);
		Object.Destroy(Object.Instantiate(prefab));
		EngineHost.Run(0.04f);
		Assert.Equal(new Vector3(0f, 0f, -10f), scenery.SlideSpeed);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ShipUpgradeFollowsRegisteredShip()
	{
		// The prefab list starts empty and is read from the resource Ships/shipPrefabList once
		// that is registered.
		Assert.Equal(0, ShipPrefabList.PrefabListLength);
		Ship ship = EngineHost.Prefab("Ship").AddComponent<Ship>();
		ship.InitialDropMagnetLevel = 2;
		ship.MaxDropMagnetLevel = 4;
		ship.InitialManeuverabilityLevel = 1;
		ship.MaxManeuverabilityLevel = 3;
		ship.InitialWeapons = new[] { new WeaponUpgradeStatus(7, 3), new WeaponUpgradeStatus(9, 2) };
		GameObject list = EngineHost.Prefab("List");
		list.AddComponent<ShipPrefabList>().Prefabs.Add(ship);
		EngineHost.RegisterResource("Ships/shipPrefabList", list);
		Assert.Equal(1, ShipPrefabList.PrefabListLength);
		// Index 1 lies past the only entry and gives null rather than throwing.
		Assert.Null(ShipPrefabList.GetShipPrefab(1));
		ShipUpgrade upgrade = new ShipUpgrade(0);
		// starting weapons take the default level 1, not the ship's
		Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { upgrade.MagnetLevel, upgrade.MovementLevel, upgrade.WeaponUpgradeCount, upgrade.GetUpgradeForWeapon(7).Level });
		// The setters clamp to the ship's maxima: magnet 9 becomes 4, and movement 2 fits under 3.
		// Adding weapon 7 again keeps its level at 1, weapon 8 joins at level 2, and removing 9
		// leaves two entries.
		upgrade.MagnetLevel = 9;
		upgrade.MovementLevel = 2;
		upgrade.AddUpgradeForWeapon(7, 5);
		upgrade.AddUpgradeForWeapon(8, 2);
		upgrade.RemoveUpgradeForWeapon(9);
		Assert.Equal(new[] { 4, 2, 2, 1, 2 }, new[] { upgrade.MagnetLevel, upgrade.MovementLevel, upgrade.WeaponUpgradeCount, upgrade.GetUpgradeForWeapon(7).Level, upgrade.GetUpgradeForWeapon(8).Level });
		Assert.Null(upgrade.GetUpgradeForWeapon(9));
		// For an index with no ship, levels stay at 1, the magnet setter does not take 3, and
		// there are no weapons.
		ShipUpgrade unknown = new ShipUpgrade(1);
		unknown.MagnetLevel = 3;
		Assert.Equal(new[] { 1, 1, 0 }, new[] { unknown.MagnetLevel, unknown.MovementLevel, unknown.WeaponUpgradeCount });
	}

	[Fact]
	public void ShipPerksBoostThePlayer()
	{
		GameObject perks = new GameObject("Perks");
		ShipPerkDroidBoost droids = perks.AddComponent<ShipPerkDroidBoost>();
		droids.DroidBonus = 2;
		ShipPerkWeaponBoost guns = perks.AddComponent<ShipPerkWeaponBoost>();
		guns.WeaponDamageFlatBonus = 2;
		guns.WeaponDamagePercentageBonus = 50;
		ShipPerkManeuverBoost speed = perks.AddComponent<ShipPerkManeuverBoost>();
		speed.ManeuverBoost = 2f;
		speed.PlayerControllerPrefab = EngineHost.Prefab("Player").AddComponent<PlayerController>();
		speed.PlayerControllerPrefab.MovementSpeed = 10f;
		ShipPerkMultipleBoosts both = perks.AddComponent<ShipPerkMultipleBoosts>();
		// The combined perk applies the droid and weapon perks it lists.
		both.Perks = new ShipPerk[] { droids, guns };
		// no player yet: nothing to boost
		both.SetupPlayer();
		speed.SetupPlayer();
		GameObject player = Make("Player", typeof(PlayerController), typeof(PlayerDeathHandler), typeof(WeaponUser));
		player.GetComponent<PlayerController>().MovementSpeed = 10f;
		player.GetComponent<PlayerDeathHandler>().Droids = 1;
		DamageFunctionality damage = Make("Gun", typeof(Weapon), typeof(DamageFunctionality)).GetComponent<DamageFunctionality>();
		damage.Damage = 10;
		player.GetComponent<WeaponUser>().AvailableWeapons.AddRange(new[] { damage.GetComponent<Weapon>(), Make("Bare", typeof(Weapon)).GetComponent<Weapon>() });
		EngineHost.Step();
		both.SetupPlayer();
		speed.SetupPlayer();
		// Droids 1 + DroidBonus 2 = 3.
		Assert.Equal(3, player.GetComponent<PlayerDeathHandler>().Droids);
		// (10 + 2) * 1.5
		Assert.Equal(18, damage.Damage);
		// ManeuverBoost 2 against the prefab speed 10 is shown as +20 %, and the player's 10
		// becomes 12. The bare weapon without DamageFunctionality is passed over with no error
		// logged.
		Assert.Equal(12f, player.GetComponent<PlayerController>().MovementSpeed);
		// The combined perk's own localization variable is named Value and is empty.
		Assert.Equal(new[] { "+2", "+50 %", "+20 %", "" }, System.Array.ConvertAll(new ShipPerk[] { droids, guns, speed, both }, p => p.GetLocalizationVariable().Value));
		Assert.Equal("Value", both.GetLocalizationVariable().Name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void HitboxMaterialsSwapAndRestore()
	{
		// While enabled, the display is expected to put the hitbox material into every slot of the
		// ship's shared materials and show the indicator. Disabling puts the red and blue
		// materials back and hides the indicator.
		Material hitbox = new Material();
		GameObject prefab = EngineHost.Prefab("Ship");
		GameObject indicator = EngineHost.Prefab("Indicator");
		indicator.AddComponent<Renderer>().enabled = false;
		indicator.transform.SetParent(prefab.transform);
		prefab.AddComponent<Renderer>().sharedMaterials = new[] { new Material { color = Color.red }, new Material { color = Color.blue } };
		ShipHitboxDisplay setup = prefab.AddComponent<ShipHitboxDisplay>();
		setup.HitboxMaterial = hitbox;
		setup.HitboxIndicator = indicator;
		// The copy's HitboxIndicator is expected to point at the copy's own child, so the test
		// switches to that one.
		ShipHitboxDisplay display = ((GameObject)Object.Instantiate(prefab)).GetComponent<ShipHitboxDisplay>();
		indicator = display.HitboxIndicator;
		EngineHost.Step();
		Assert.Equal(new[] { hitbox, hitbox }, display.renderer.sharedMaterials);
		Assert.True(indicator.renderer.enabled);
		display.enabled = false;
		Assert.Equal(new[] { Color.red, Color.blue }, System.Array.ConvertAll(display.renderer.sharedMaterials, m => m.color));
		Assert.False(indicator.renderer.enabled);
		// destroying the ship disables the script while its renderer is still there
		display.enabled = true;
		Object.Destroy(display.gameObject);
		EngineHost.Step();
		Assert.True(display == null);
		Assert.Empty(EngineHost.Errors);
	}
}
