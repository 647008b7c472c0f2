/*
 * Maps one flag, ToggleActivity, onto up to three child components found at Start.
 * Destructable.ToggleInvulnerablity receives the inverse of the flag,
 * AnimatedEnemyController.AutoFire copies it, and WeaponAimController.enabled copies it. Each
 * mapping applies only when its serialized switch is set and the component was found. Update
 * reapplies the mapping in every frame, so writing the field directly takes effect just as a call
 * to ToggleActivityMode does.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Enemy Controller/Enemy Activity Controller")]
public class EnemyActivityController : MonoBehaviour {
	
	#region Public Variables
	
	public bool ToggleActivity = false;
	
	[SerializeField]
	private bool _ToggleInvulnerablity = false;
	private Destructable _DestructableRef = null;
	
	[SerializeField]
	private bool _ToggleAnimatedEnemyController = false;
	private AnimatedEnemyController _AnimatedControllerRef = null;

	[SerializeField]
	private bool _ToggleAimController = false;
	private WeaponAimController _AimControllerRef = null;
	
	#endregion
	#region Public Methods
	
	#endregion
	#region MonoBehaviour Events
	
	//-------------------------------------------------------------------------
	private void Start() {
		_DestructableRef = GetComponentInChildren<Destructable>();
		_AnimatedControllerRef = GetComponentInChildren<AnimatedEnemyController>();
		_AimControllerRef = GetComponentInChildren<WeaponAimController>();
	}
	
	//-------------------------------------------------------------------------
	private void Update() {
		if (_DestructableRef != null && _ToggleInvulnerablity) {
			_DestructableRef.ToggleInvulnerablity(!ToggleActivity);
		}

		if (_AnimatedControllerRef != null && _ToggleAnimatedEnemyController) {
			// This is written in every frame, so AutoFire set any other way, such as through
			// SetAutoFire, is overwritten while this switch is on.
			_AnimatedControllerRef.AutoFire = ToggleActivity;
		}

		if (_AimControllerRef != null && _ToggleAimController) {
			_AimControllerRef.enabled = ToggleActivity;
		}
	}

	/// <summary>
	/// Same mapping as Update, but driven by the argument. It sets the ToggleActivity field that
	/// Update reads, so the mode holds.
	/// </summary>
	public void ToggleActivityMode(bool Enabled) {
		ToggleActivity = Enabled;
		if (_DestructableRef != null && _ToggleInvulnerablity) {
			_DestructableRef.ToggleInvulnerablity(!Enabled);
		}
		
		if (_AnimatedControllerRef != null && _ToggleAnimatedEnemyController) {
			_AnimatedControllerRef.AutoFire = Enabled;
		}

		if (_AimControllerRef != null && _ToggleAimController) {
			_AimControllerRef.enabled = Enabled;
		}
	}
	#endregion
}
