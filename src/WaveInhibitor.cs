/*
 * While alive, pauses each other non-root EnemyWaveGenerator every second by cancelling its
 * GeneratorTick invoke. On destruction it restarts them through Generate(0). The generator on this
 * object, or else on its parent, is left alone.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Generator/Wave Inhibitor")]
public class WaveInhibitor : MonoBehaviour {

    private EnemyWaveGenerator _GeneratorRef;

    // Use this for initialization
    void Start() {
        // Falls back to the parent, which must exist when this object has no generator of its own.
        if((_GeneratorRef = GetComponent<EnemyWaveGenerator>()) == null) {
            _GeneratorRef = transform.parent.GetComponent<EnemyWaveGenerator>();
        }
        InvokeRepeating("StopOtherGenerators", 1f, 1f);
	}

    void OnDestroy() {
        StartOtherGenerators();
    }

    private void StopOtherGenerators() {
        foreach (EnemyWaveGenerator SceneGenerator in EnemyWaveGenerator.FindObjectsOfType<EnemyWaveGenerator>()) {
            if (SceneGenerator != _GeneratorRef && SceneGenerator.RootGenerator == false) {
                SceneGenerator.CancelInvoke("GeneratorTick");
            }
        }
    }

    private void StartOtherGenerators() {
        foreach (EnemyWaveGenerator SceneGenerator in EnemyWaveGenerator.FindObjectsOfType<EnemyWaveGenerator>()) {
            if(SceneGenerator != _GeneratorRef && SceneGenerator.RootGenerator == false) {
                SceneGenerator.Generate(0);
            }
        }
    }
}
