/*
 * Base class for the procedural spawners. Generate asks GetGenerationElements for prefabs,
 * instantiates each one, and lets PositionGeneratedElement place it. It then recurses into any
 * Generator on the instance with depth + 1 and throws past depth 40. At depth 0 it first clears
 * what a previous run left under this transform. Subclasses override the element list, the
 * placement and the PostElementGeneration hook. CleanGeneratedElements and RemoveObsoleteElemenets
 * walk the child hierarchy to remove spawned objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Generator : MonoBehaviour {
    [SerializeField]
    protected bool RandomRotation = false;
    [SerializeField]
    protected Vector3 RandomRotationAngleStep;

    /// <summary>
    /// Returns a list of GameObjects repreenting the entities to generate.
    /// </summary>
    /// <returns></returns>
    public virtual List<GameObject> GetGenerationElements() {
        print("NO valid override found for generated elements so non will be generated");
        return new List<GameObject>();
    }
	
	/// <summary>
	/// Determines how the newly created element is positioned relative to parent generator.
	/// </summary>
	/// <param name="newElement">New element.</param>
	/// <param name="index">Index.</param>
    public virtual void PositionGeneratedElement(GameObject newElement, int index) {
        newElement.transform.position = transform.position;
        // Keeps the prefab's own rotation and applies this generator's rotation on top of it,
        // before any random steps.
        newElement.transform.rotation *= transform.rotation;
        newElement.transform.parent = transform;
        if (RandomRotation) {
            // Each axis turns by a whole number from 0 to 359 times its step, so a step of (0, 90,
            // 0) yields only multiples of 90 degrees of yaw.
            newElement.transform.rotation *= Quaternion.Euler(Random.Range(0, 360) * RandomRotationAngleStep.x,
                                                              Random.Range(0, 360) * RandomRotationAngleStep.y,
                                                              Random.Range(0, 360) * RandomRotationAngleStep.z);
        }
        var collider = newElement.GetComponent<Collider>();
        // A collider without a Rigidbody gets a kinematic one, so physics forces never move the
        // element.
        if (collider != null && collider.rigidbody == null) {
            collider.gameObject.AddComponent<Rigidbody>();
            collider.rigidbody.isKinematic = true;
        }
    }

	/// <summary>
	/// Generates the elements.
	/// </summary>
	/// <param name="depth">Depth.</param>
    public virtual void Generate(int depth) {
        // Only the top-level call clears old output; nested calls run on freshly instantiated
        // objects.
        if (depth == 0) {
            CleanGeneratedElements(CleanSelf: false);
        }

        var elementIndex = 0;
        foreach (var generationElement in GetGenerationElements()) {
            if (generationElement != null) {
                var element = Instantiate(generationElement) as GameObject;
                PositionGeneratedElement(element, elementIndex);
                // The check comes after instantiating and positioning, so the element at depth 40
                // stays in the scene when the exception is thrown.
                if (depth >= 40) {
					throw new System.Exception("Reached maximum recursion depth");
                }

                else {
                    var otherGenerator = element.GetComponent<Generator>();
                    if (otherGenerator != null) {
                        otherGenerator.Generate(depth + 1);
                    }
                }
            }
            // The index also counts null entries, which keeps it aligned with helper slots in
            // MultiGenerator.
            elementIndex++;
        }
        PostElementGeneration();
    }

    //post element generation callback
    protected virtual void PostElementGeneration(){ }





    /// <summary>
    /// A child carrying GeneratorHelper inherits this call's CleanSelf, so helpers survive a
    /// depth-0 clean and only their contents go. Other generator children clear and destroy
    /// themselves. Non-generator children are destroyed outright.
    /// </summary>
    public virtual void CleanGeneratedElements(bool CleanSelf) {
        // Goes over a copy: DestroyImmediate takes a child out of the transform at once.
        foreach (Transform child in transform.Cast<Transform>().ToList()) {
            var childGameObject = child.gameObject;
            if (childGameObject == gameObject) {
                //skip self
            } else {
                var generator = childGameObject.GetComponent<Generator>();
                if (generator != null) {
                    if (generator.GetComponent<GeneratorHelper>() != null) {
                        generator.CleanGeneratedElements(CleanSelf);
                    } else {
                        generator.CleanGeneratedElements(true);
                    }
                } else {
                    DestroyImmediate(childGameObject);
                }
            }
        }
        if (CleanSelf)
            DestroyImmediate(gameObject);
    }


    /// <summary>
    /// Recursively destroys, after 0.25 s, children tagged EnvironmentElement that the
    /// SceneryManager reports as obsolete, and tints them red first. Children tagged
    /// EnvironmentGenerator are searched the same way. A generator that already has no children
    /// destroys itself.
    /// </summary>
    public void RemoveObsoleteElemenets(SceneryManager manager) {
        foreach (Transform child in transform) {
            if (child.gameObject.tag == "EnvironmentElement") {
                if (manager.IsObjectCameraObsolete(child)) {
                    child.renderer.material.color = Color.red;
                    Destroy(child.gameObject, 0.25f);
                }
            }
            else if (child.tag == "EnvironmentGenerator") {
                var generator = child.GetComponent<Generator>();
                if (generator != null) {
                    generator.RemoveObsoleteElemenets(manager);
                }
            }
        }
        if (transform.childCount == 0) {
            Destroy(gameObject, 0.25f);
        }
    }
}
