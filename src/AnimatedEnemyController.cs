/*
 * Fires weapons on a WeaponUser. In each frame it uses the primary slot while AutoFire is set, and
 * it also uses every weapon whose index is listed in AutoFireIndices. The weapon methods flip
 * these settings or fire one weapon at once, and they do nothing while WeaponUserRef is unset.
 * ToggleDestruction destroys the DestructionParent of the first Destructable found among the
 * children.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedEnemyController : MonoBehaviour {
	
	#region Public Variables
	
	public bool AutoFire = false;
	
	[SerializeField]
	private WeaponUser WeaponUserRef;
	public List<int> AutoFireIndices = new List<int>();

    #endregion

    #region Public Methods

    public void SetAutoFire(bool autoFire) {
		AutoFire = autoFire;
	}

	public void ToggleAutoFire() {
		AutoFire = !AutoFire;
	}

	public void ToggleDestruction() {
		Destructable targetDestructableRef = GetComponentInChildren<Destructable>();
		if (targetDestructableRef != null) {
			Destroy(targetDestructableRef.DestructionParent);
		}
	}

	/// <summary>
	/// Adds the index if it is absent and removes it if present. Update then fires AvailableWeapons
	/// at that index in every frame.
	/// </summary>
	public void ToggleSpecificWeapon(int WeaponIndex) {
		if (WeaponUserRef != null) {
			if (AutoFireIndices.Contains(WeaponIndex)) {
				AutoFireIndices.Remove(WeaponIndex);
			}
			else {
				AutoFireIndices.Add(WeaponIndex);
			}
		}
	}

	public void UseSpecificWeapon(int WeaponIndex) {
		if (WeaponUserRef != null) {
			WeaponUserRef.UseWeapon(WeaponUserRef.AvailableWeapons[WeaponIndex]);
		}
	}

	public void UseWeapon(WeaponSlots slot) {
		if (WeaponUserRef != null) {
			WeaponUserRef.UseWeaponSlot(slot);
		}
	}

#endregion

#region MonoBehaviour Events

	private void Start() {

	}

	private void Update() {
		if (WeaponUserRef != null) {
			if (AutoFire && WeaponUserRef != null) {
				WeaponUserRef.UseWeaponSlot(WeaponSlots.PRIMARY);
			}
			
			foreach (var elementIndex in AutoFireIndices) {
				WeaponUserRef.UseWeapon(WeaponUserRef.AvailableWeapons[elementIndex]);
			}
		}
	}
	#endregion
}
