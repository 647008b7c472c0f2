using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Enemy Controller/Enemy Wave Element Positioner")]
public class EnemyWaveElementPositioner : MonoBehaviour {
	
	#region MonoBehaviour Events

	private void Awake() {
		//need delay because it takes a while to onitialize from serialized version
		StartCoroutine(RepositionElement());
	}


	/// <summary>
	/// Waits 0.1 seconds, snaps to the parent's origin, and then removes only this component, not
	/// the object.
	/// </summary>
	private IEnumerator RepositionElement() {
		yield return new WaitForSeconds(0.1f);
		transform.localPosition = Vector3.zero;
		Destroy(this);
	}
	
	#endregion
}
