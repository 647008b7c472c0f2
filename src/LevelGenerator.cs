/*
 * A MultiGenerator marked with ExecuteInEditMode, so it can also run in the editor.
 */
using UnityEngine;
[ExecuteInEditMode]
public class LevelGenerator : MultiGenerator {
}
