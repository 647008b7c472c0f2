/*
 * A Generator whose elements are the Elements list, spawned in order. Element i is placed at and
 * parented to Helpers[i] when that helper exists, and to this transform otherwise. HelperCleanup
 * adds every child carrying GeneratorHelper to Helpers, then destroys every listed helper and
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MultiGenerator : Generator {
    public List<Transform> Helpers; 
    public List<GameObject> Elements = new List<GameObject>();
    
    public int ElementsCount {
        get {
            return Elements.Count;
        }
    }


    public void HelperCleanup() {
        FindHelperChildren();
        ClearKnownHelpers();
    }

    /// <summary>
    /// Null or already destroyed entries are skipped, and the list is emptied either way.
    /// </summary>
    public void ClearKnownHelpers() {
        foreach (var helper in Helpers) {
            if (helper != null) {
                DestroyImmediate(helper.gameObject);
            }
        }
        Helpers.Clear();
    }

    /// <summary>
    /// Appends without checking for duplicates, so a second call lists each helper twice.
    /// </summary>
    public void FindHelperChildren() {
        foreach (Transform child in transform) {
            if (child.gameObject.GetComponent<GeneratorHelper>() != null) {
                Helpers.Add(child);
            }
        }
    }

    public override List<GameObject> GetGenerationElements() {
        return Elements;
    }

    /// <summary>
    /// Unlike the base placement, this sets the parent after the random rotation and adds no
    /// Rigidbody.
    /// </summary>
    public override void PositionGeneratedElement(GameObject newElement, int index) {
        var originTransform = GetOriginTransform(index);
        newElement.transform.position = originTransform.position;
        newElement.transform.rotation *= originTransform.rotation;
        if (RandomRotation) {
            newElement.transform.rotation *= Quaternion.Euler(Random.Range(0, 360) * RandomRotationAngleStep.x,
                                                              Random.Range(0, 360) * RandomRotationAngleStep.y,
                                                              Random.Range(0, 360) * RandomRotationAngleStep.z);
        }
        newElement.transform.parent = originTransform;
    }

    /// <summary>
    /// For example, with two helpers, indices 0 and 1 use them and index 2 falls back to this
    /// transform.
    /// </summary>
    public Transform GetOriginTransform(int elementIndex) {
        if (elementIndex < Helpers.Count && Helpers[elementIndex] != null) {
            return Helpers[elementIndex];
        }
        return transform;
    }
}
