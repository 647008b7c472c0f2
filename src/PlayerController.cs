using UnityEngine;

/// <summary>
/// The player ship's movement settings (ship perks raise them).
/// </summary>
[AddComponentMenu("Scripts/Player/Player Controller")]
public class PlayerController : MonoBehaviour
{
	public float MovementSpeed;
}
