/*
 * A Generator that spawns one prefab per Generate, rolled from Table by weight.
 * InvokeElementCountCheck starts a half-second poll that destroys this object once it has no
 * children, and starts the same poll on nested random-element children.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RandomElementGenerator : Generator {
    public RandomTable Table;
    
    public override List<GameObject> GetGenerationElements() {
        var result = new List<GameObject>();
        result.Add(Table.RollElement());
        return result;
    }

    public void InvokeElementCountCheck() {
        InvokeRepeating("ElementCountCheck", 0, 0.5f);
    }

    private void ElementCountCheck() {
        if (transform.childCount == 0) {
            Destroy(gameObject);
        }
        foreach (Transform child in transform) {
            if (child.GetComponent<RandomElementGenerator>() != null) {
                child.GetComponent<RandomElementGenerator>().InvokeElementCountCheck();
            }
        }
    }
}
