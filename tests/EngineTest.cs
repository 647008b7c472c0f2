using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the services keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part for every test: a clean scene, clock, prefs and services, with the saved data in a folder of its own.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineHost.Reset();
		Stubs.ServicesHost.Reset();
		File.Delete(Path.Combine(dataPath, "customprefs.txt"));
		CustomPlayerPrefs.Load();
		UnityEngine.Random.seed = 1234;
	}

	/// <summary>A scene object with the given components added in order.</summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject obj = new GameObject(name);
		foreach (Type type in components)
		{
			obj.AddComponent(type);
		}
		return obj;
	}
}
