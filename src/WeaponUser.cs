using UnityEngine;
using System.Collections.Generic;

public enum WeaponSlots
{
	PRIMARY
}

/// <summary>
/// Fires the weapons that an object carries, one by one or by slot.
/// </summary>
[AddComponentMenu("Scripts/Weapons/Weapon User")]
public class WeaponUser : MonoBehaviour
{
	#region Fields

	public List<Weapon> AvailableWeapons = new List<Weapon>();

	#endregion

	#region Public Methods

	public void UseWeapon(Weapon weapon)
	{
		weapon.Fire();
	}

	/// <summary>
	/// PRIMARY fires the first listed weapon; with none listed nothing fires.
	/// </summary>
	public void UseWeaponSlot(WeaponSlots slot)
	{
		if (slot == WeaponSlots.PRIMARY && AvailableWeapons.Count > 0)
		{
			UseWeapon(AvailableWeapons[0]);
		}
	}

	#endregion
}
