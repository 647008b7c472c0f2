/*
 * Destroys its game object Lifetime seconds after Start, through a coroutine that is stopped if
 * the object is destroyed first.
 */
using UnityEngine;
using System.Collections;

public class LifetimeController : MonoBehaviour {
	
	public float Lifetime = 10.0f;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("DestroyTimer");
	}

	void OnDestroy() {
		StopCoroutine("DestroyTimer");
	}

	private IEnumerator DestroyTimer() {
		yield return new WaitForSeconds(Lifetime);
		Destroy(gameObject);
	}
}
