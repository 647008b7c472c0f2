using System;
using UnityEngine;

public delegate void OnEnvironmentElementFocused();

[AddComponentMenu("Scripts/Enemy Controller/Enemy Specific Environment Handler")]
public class EnemySpecificEnvironmentHandler : MonoBehaviour {
	private event OnEnvironmentElementFocused _OnEnvironmentElementFocused;

	private Vector3 _OriginalSlideSpeed;

	public void InitializeEnvironmentHandler(OnEnvironmentElementFocused FocusedEvent) {
		_OnEnvironmentElementFocused += FocusedEvent;
	}

	/// <summary>
	/// Once the environment reaches z &lt;= -10, fires the focus callback and disables this
	/// component, so it runs only once. It also stops the scenery and saves the previous slide
	/// speed.
	/// </summary>
	private void Update() {
		if (transform.position.z <= -10.0f) {
			if (_OnEnvironmentElementFocused != null) _OnEnvironmentElementFocused();
			enabled = false;
			SceneryManager sceneryManager = FindObjectOfType<SceneryManager>();
			if (sceneryManager != null) {
				_OriginalSlideSpeed = sceneryManager.SlideSpeed;
				sceneryManager.SlideSpeed = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Skipped during level loads, and when this was destroyed before triggering (it is disabled
	/// only once it has stopped the scenery and saved the speed).
	/// </summary>
	private void OnDestroy() {
		if (!Application.isLoadingLevel && !enabled) {
			SceneryManager sceneryManager = FindObjectOfType<SceneryManager>();
			if (sceneryManager != null) {
				sceneryManager.SlideSpeed = _OriginalSlideSpeed;
			}
		}
	}
}
