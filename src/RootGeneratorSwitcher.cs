/*
 * Holds the table from which EnemyWaveGenerator rolls the next root generator when both sit on the
 * same object.
 */
using UnityEngine;

public class RootGeneratorSwitcher : MonoBehaviour {

	public RandomTable RootTable;

}
