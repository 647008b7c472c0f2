/*
 * Pairs a GameObject with a float weight that defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class WeightedItem {

    public GameObject Item;
    public float Weight = 1;
}
