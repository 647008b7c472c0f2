using UnityEngine;

/// <summary>
/// Turns its transform to face Target every frame while one is set.
/// </summary>
[AddComponentMenu("Scripts/Weapons/Weapon Aim Controller")]
public class WeaponAimController : MonoBehaviour
{
	public Transform Target;

	void Update()
	{
		if (Target != null)
		{
			transform.rotation = Quaternion.LookRotation(Target.position - transform.position);
		}
	}
}
