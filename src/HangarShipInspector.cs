using UnityEngine;

/// <summary>
/// Marks an inspectable ship in the hangar; while IsCameraLocked, taps on it don't move the camera.
/// </summary>
[AddComponentMenu("Scripts/Resources/Hangar Ship Inspector")]
public class HangarShipInspector : MonoBehaviour
{
    public static bool IsCameraLocked;
}
