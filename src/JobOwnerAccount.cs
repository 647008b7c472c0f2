using UnityEngine;

/// <summary>
/// The account that takes on jobs; its fame raises the lifetime score multiplier.
/// </summary>
[AddComponentMenu("Scripts/Job System/Job Owner Account")]
public class JobOwnerAccount : MonoBehaviour {
    public int Fame;
}
