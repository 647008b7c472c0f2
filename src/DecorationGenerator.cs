/*
 * At Start, scatters each prefab in Decorations over this object's collider surface, one hit point
 * per prefab. Each placed prefab faces out along the surface normal, has any Generator on it run,
 * and is parented here. While the rays are cast, a mesh collider stands in for any box collider,
 * and the original colliders are restored afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationGenerator : MonoBehaviour {
	public List<GameObject> Decorations;

	void Start () {
		GenerateDecorations();
	}

	private void GenerateDecorations() {
		bool hasBoxCollider = gameObject.GetComponent<BoxCollider>();
		if (hasBoxCollider) {
			DestroyImmediate(gameObject.GetComponent<BoxCollider>());
		}
		bool hasMeshCollider = gameObject.GetComponent<MeshCollider>();
		if (!hasMeshCollider) {
			gameObject.AddComponent<MeshCollider>();
		}

		Vector3 startPosition = transform.position;

		// Children are parented while the object is displaced, so restoring the position below
		// carries them back with it.
		transform.Translate(Random.insideUnitSphere * 15000.0f);
		foreach (GameObject decoration in Decorations) {
			Ray ray = new Ray(transform.position, Random.insideUnitSphere);
			ray.origin = ray.GetPoint(3000.0f);//get outside potential planet
			ray.direction = -ray.direction;
			RaycastHit hit;
			// The ray starts 3000 units out along a random unit direction and points back toward
			// the centre, so the 6000 cast spans that whole sphere. A miss places nothing for that
			// decoration.
			if (Physics.Raycast(ray, out hit, 6000.0f)) {
				GameObject obj = Instantiate(decoration, hit.point, decoration.transform.rotation) as GameObject;
                obj.transform.up = hit.normal;
                var generator = obj.GetComponent<Generator>();
                if (generator != null)
                    generator.Generate(0);
				obj.transform.parent = transform;
			}
		}

		//cleanup garbage
		transform.position = startPosition;
		if (!hasMeshCollider) {
			Destroy(gameObject.GetComponent<MeshCollider>());
		}
		if (hasBoxCollider) {
			gameObject.AddComponent<BoxCollider>();
		}
	}
}
