/*
 * Builds one level on the engine host and steps it for twenty simulated seconds, printing one line
 * of counts per second. Main first sets the data-path variable, resets the host and seeds Random.
 * It then creates the camera and session straight in the scene, and makes the scenery pieces, the
 * shot, the turret and the enemy waves as prefabs, with RootPiece and Wave as helpers. Only
 * Instantiate puts copies of those prefabs into the scene, so the loop's Find calls count the
 * copies and never the prefabs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for one level: builds the level's objects from the game's components, runs
/// frames through the stand-in's loop, and prints what the components did.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Set before Reset and before any component exists, so the value is already in place when
		// the components below are created.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-example"));
		EngineHost.Reset();
		// A fixed seed makes Random give the same sequence on every run.
		UnityEngine.Random.seed = 7;

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 100, 0);
		// Pitching 90 degrees about x turns the camera's forward axis straight down, from its
		// height of 100.
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		SessionTrecker session = new GameObject("Session").AddComponent<SessionTrecker>();

		// Scenery: two root pieces that name each other as the next one, sliding toward the camera.
		GameObject rock = EngineHost.Prefab("Rock");
		rock.tag = "EnvironmentElement";
		rock.AddComponent<MeshRenderer>();
		rock.AddComponent<BoxCollider>().size = Vector3.one * 20;
		RootLevelGenerator pieceA = RootPiece("PieceA", rock);
		RootLevelGenerator pieceB = RootPiece("PieceB", rock);
		pieceA.NextRootElement = pieceB.gameObject;
		pieceB.NextRootElement = pieceA.gameObject;
		SceneryManager scenery = new GameObject("Scenery").AddComponent<SceneryManager>();
		scenery.SlideSpeed = new Vector3(0, 0, -40);
		((GameObject)Object.Instantiate(pieceA.gameObject)).transform.parent = scenery.transform;

		// A turret that fires at the waves, and two root waves that start each other.
		GameObject shot = EngineHost.Prefab("Shot");
		shot.AddComponent<BoxCollider>();
		shot.AddComponent<Rigidbody>();
		shot.AddComponent<DamageFunctionality>();
		shot.AddComponent<LifetimeController>().Lifetime = 1f;
		GameObject turret = EngineHost.Prefab("Turret");
		turret.tag = "Player";
		Weapon gun = turret.AddComponent<Weapon>();
		gun.Projectile = shot;
		gun.Cooldown = 0.3f;
		gun.ProjectileSpeed = 150f;
		turret.AddComponent<DamageFunctionality>().Damage = 4;
		turret.AddComponent<WeaponUser>().AvailableWeapons.Add(gun);
		turret.AddComponent<AnimatedEnemyController>().AutoFire = true;
		// WeaponUserRef is not public, so reflection sets it on the prefab; if the field is
		// renamed, GetField returns null and SetValue throws before any frame runs.
		typeof(AnimatedEnemyController).GetField("WeaponUserRef", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(turret.GetComponent<AnimatedEnemyController>(), turret.GetComponent<WeaponUser>());
		// Instantiate copies the whole turret prefab; serialized references to the prefab's own
		// components are remapped to the copy's, while references outside it, such as the shot
		// prefab, stay as they are.
		Object.Instantiate(turret);

		GameObject fighter = EngineHost.Prefab("Fighter");
		GameObject hull = EngineHost.Prefab("Destructable");
		hull.transform.SetParent(fighter.transform);
		hull.tag = "Enemy";
		hull.AddComponent<BoxCollider>().size = Vector3.one * 4;
		Destructable destructable = hull.AddComponent<Destructable>();
		destructable.MaxHP = 10;
		destructable.IsDestroyedOnDestruction = true;
		hull.AddComponent<ScoreOnDestroy>().Score = 10;
		EnemyWaveGenerator waveA = Wave("WaveA", fighter);
		EnemyWaveGenerator waveB = Wave("WaveB", fighter);
		waveA.NextRootElement = waveB;
		waveB.NextRootElement = waveA;
		Object.Instantiate(waveA);

		for (int second = 1; second <= 20; second++)
		{
			// At the default DeltaTime of 0.02, Run(1f) gives CeilToInt(50 - 0.0001) = 50 frames,
			// so the twenty passes run 1000 frames.
			EngineHost.Run(1f);
			Console.WriteLine("t={0,2}s waves={1} enemies={2} score={3} multiplier={4} rocks={5} root pieces={6}",
				second, Object.FindObjectsOfType<EnemyWaveGenerator>().Length, Object.FindObjectsOfType<Destructable>().Length,
				session.ScorePoints, session.ScoreMultiplier, GameObject.FindGameObjectsWithTag("EnvironmentElement").Length,
				Object.FindObjectsOfType<RootLevelGenerator>().Length);
		}
	}

	/// <summary>A root piece: four rock helpers in a row and an end point.</summary>
	private static RootLevelGenerator RootPiece(string name, GameObject rock)
	{
		GameObject piece = EngineHost.Prefab(name);
		piece.tag = "EnvironmentGenerator";
		RootLevelGenerator generator = piece.AddComponent<RootLevelGenerator>();
		for (int i = 0; i < 5; i++)
		{
			GameObject helper = EngineHost.Prefab(i < 4 ? "Helper" : "EndPoint");
			helper.AddComponent<GeneratorHelper>();
			helper.transform.SetParent(piece.transform);
			// x alternates -30, 30, -30, 30, -30 while z grows by 50, so the end point (i = 4)
			// sits at (-30, 0, 200) in the piece's space.
			helper.transform.localPosition = new Vector3(i % 2 == 0 ? -30 : 30, 0, i * 50);
			if (i < 4)
			{
				helper.tag = "EnvironmentGenerator";
				generator.Helpers.Add(helper.transform);
				// Helpers and Elements each get one entry per helper, so both end with four
				// entries.
				generator.Elements.Add(rock);
			}
		}
		// GetChild(4) is the end point only while children keep the order in which they were
		// parented.
		generator.RootLevelEndPoint = piece.transform.GetChild(4);
		return generator;
	}

	private static EnemyWaveGenerator Wave(string name, GameObject fighter)
	{
		GameObject wave = EngineHost.Prefab(name);
		wave.transform.position = new Vector3(0, 0, 60);
		EnemyWaveGenerator generator = wave.AddComponent<EnemyWaveGenerator>();
		generator.RootGenerator = true;
		generator.WarmupTime = 1f;
		generator.WaveTimeGapInSeconds = 0.5f;
		generator.Elements = new List<GameObject> { fighter, fighter, fighter };
		return generator;
	}
}
