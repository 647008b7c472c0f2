/*
 * A LevelGenerator that runs a full Generate at Start and exposes RootLevelEndPoint, where
 * following scenery is attached.
 */
using UnityEngine;
[System.Serializable]
public class RootLevelGenerator : LevelGenerator {
    public Transform RootLevelEndPoint;
    public GameObject NextRootElement;

    private void Start() {
        Generate(0);
    }
}
