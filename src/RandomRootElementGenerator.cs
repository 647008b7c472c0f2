/*
 * A RootLevelGenerator that only logs its name once its elements have been generated.
 */
using UnityEngine;
[System.Serializable]
public class RandomRootElementGenerator : RootLevelGenerator {
    protected override void PostElementGeneration() {
        print("PostElementGeneration  on " + name);
    }
}
