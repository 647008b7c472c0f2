using UnityEngine;

/// <summary>
/// Fires its projectile prefab from its own transform, at most once per Cooldown seconds.
/// </summary>
[AddComponentMenu("Scripts/Weapons/Weapon")]
public class Weapon : MonoBehaviour
{
	#region Fields

	public GameObject Projectile;
	public float Cooldown;
	public float ProjectileSpeed;

	//the game time from which the next shot is allowed
	private float _NextFireTime;

	#endregion

	#region Public Methods

	/// <summary>
	/// The shot takes the weapon's tag and, when both carry a DamageFunctionality, the weapon's
	/// Damage. A shot with a Rigidbody flies along the weapon's forward at ProjectileSpeed.
	/// </summary>
	public void Fire()
	{
		if (Time.time < _NextFireTime)
		{
			return;
		}
		_NextFireTime = Time.time + Cooldown;

		GameObject shot = Instantiate(Projectile, transform.position, transform.rotation) as GameObject;
		shot.tag = tag;

		DamageFunctionality weaponDamage = GetComponent<DamageFunctionality>();
		DamageFunctionality shotDamage = shot.GetComponent<DamageFunctionality>();
		if (weaponDamage != null && shotDamage != null)
		{
			shotDamage.Damage = weaponDamage.Damage;
		}

		if (shot.rigidbody != null)
		{
			shot.rigidbody.velocity = transform.forward * ProjectileSpeed;
		}
	}

	#endregion
}
