using UnityEngine;

/// <summary>
/// Deals Damage to the Destructable it touches. Objects that share its tag are spared.
/// </summary>
[AddComponentMenu("Scripts/Damage System/Damage Functionality")]
public class DamageFunctionality : MonoBehaviour
{
	public int Damage;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == tag)
		{
			return;
		}

		Destructable target = other.GetComponent<Destructable>();
		if (target != null)
		{
			target.Damage(Damage);
		}
	}
}
