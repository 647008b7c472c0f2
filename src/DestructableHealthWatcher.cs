/*
 * Spawns a HealthBarGUI for the Destructable on this object each time the component is enabled and
 * destroys it on disable, so the bar's lifetime follows the component's enabled state.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Damage System/Destructable Health Watcher")]
[RequireComponent(typeof(Destructable))]
public class DestructableHealthWatcher :  MonoBehaviour
{
	public HealthBarGUI EnemyHealthBarPrefab;

	private HealthBarGUI _HealthBar;

	public Vector3 HealthBarOffset = Vector3.zero;

	public float Scale = 1.0f;

	void OnEnable()
	{
		Destructable destructable = GetComponent<Destructable>();

		// Without a prefab nothing is spawned, and OnDisable then does nothing.
		if (destructable != null && EnemyHealthBarPrefab != null)
		{
			_HealthBar = Instantiate(EnemyHealthBarPrefab) as HealthBarGUI;
			_HealthBar.Offset = HealthBarOffset;
			_HealthBar.InitializeEnemyHealthBar(destructable);
			_HealthBar.ScreenRatio = Scale;
		}
	}

	void OnDisable()
	{
		if (_HealthBar != null)
		{
			Destroy(_HealthBar.gameObject);
		}
	}

}
