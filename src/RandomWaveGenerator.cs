/*
 * A wave generator that fills Elements at Awake with one ship type, rolled once from Ships and
 * repeated a random count of at least 1 drawn from ShipSpawnCount. Each spawned ship loses any
 * LifetimeController. Its Animator gets this wave's controller and one Transition value shared
 * across the wave.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Generator/Random Wave Generator")]
public class RandomWaveGenerator : EnemyWaveGenerator {
	public RandomTable Ships;

    public RuntimeAnimatorController Animator;

    public Vector2 ShipSpawnCount;
    private int _AnimationIndex = -1;

    private void Awake() {
        var shipCount = Mathf.Max(1, Mathf.RoundToInt(Random.Range(ShipSpawnCount.x, ShipSpawnCount.y)));
        var nextShip = Ships.RollElement();
        Elements.Clear();
        for (int shipIndex = 0; shipIndex < shipCount; shipIndex++) {
            Elements.Add(nextShip);
        }
    }

    protected override void OnElementGenerated(GameObject GeneratedElement) {
        var timer = GeneratedElement.GetComponentInChildren<LifetimeController>();
        if (timer != null) {
            Destroy(timer);
        }

        var animator = GeneratedElement.GetComponentInChildren<Animator>();
        if (animator != null) {
            animator.runtimeAnimatorController = Animator;
            if (_AnimationIndex == -1) {
                // Rolled once, from 0 up to but not including the animator's Animations integer,
                // so every ship in the wave gets the same Transition.
                _AnimationIndex = Random.Range(0, animator.GetInteger("Animations"));
            }
            animator.SetInteger("Transition", _AnimationIndex);
        }
    }
}
