/*
 * Holds an enemy back until its scenery arrives. On Awake it deactivates itself and spawns
 * RequiredEnvironment at the end point of the last RootLevelGenerator under the SceneryManager. It
 * then attaches an EnemySpecificEnvironmentHandler whose callback reactivates it. Destroying the
 * enemy also removes that handler.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Enemy Controller/Environment Dependent Enemy")]
public class EnvironmentDependentEnemy : MonoBehaviour {
	
	public GameObject RequiredEnvironment;
	
	private void Awake() {
		gameObject.SetActive(false);

		SetupEnvironment();
	}

	private void OnDestroy() {
		if (_EnvHandler != null) {
			Destroy(_EnvHandler);
		}
	}

	private void SetupEnvironment() {
		SceneryManager sceneryManager = FindObjectOfType<SceneryManager>();
		RootLevelGenerator[] generators = sceneryManager.GetComponentsInChildren<RootLevelGenerator>();
		// Treats the last RootLevelGenerator in hierarchy order as the most recent one.
		RootLevelGenerator mostRecentGenerator = generators[generators.Length - 1];

		GameObject environmentObject = Instantiate(RequiredEnvironment) as GameObject;
		environmentObject.transform.position = mostRecentGenerator.RootLevelEndPoint.position;
		environmentObject.transform.rotation = mostRecentGenerator.RootLevelEndPoint.rotation;
		environmentObject.transform.parent = sceneryManager.transform;

		RootLevelGenerator generator = environmentObject.GetComponent<RootLevelGenerator>();
		// A RootLevelGenerator runs Generate from its own Start, so only other generators are run
		// here.
		if (generator == null && environmentObject.GetComponent<Generator>() != null) {
			environmentObject.GetComponent<Generator>().Generate(0);
		}

		_EnvHandler = environmentObject.AddComponent<EnemySpecificEnvironmentHandler>();
		if (_EnvHandler != null) {
			_EnvHandler.InitializeEnvironmentHandler(() => {
				gameObject.SetActive(true);
			});
		}
	}

	private EnemySpecificEnvironmentHandler _EnvHandler;
}
