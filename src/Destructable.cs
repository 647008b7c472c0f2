using UnityEngine;
using System.Collections;

public delegate void DamageEventHandler(Destructable source, int amount);
public delegate void HealEventHandler(Destructable source, int amount);
public delegate void DestructionEventHandler(Destructable source);
public delegate void DestroyEventHandler(Destructable source);

public class Destructable : MonoBehaviour 
{
	public event DestructionEventHandler OnDestruction;
	public event DestroyEventHandler OnDestroyed;
	public event DamageEventHandler OnDamage;
	public event HealEventHandler OnHeal;

	[SerializeField]
	private int _HP;
	//this is a string that represents a class for a destroyable or spawning object
	public string Type; 
	public AudioClip OnDamageSound;
	public AudioClip OnDestructionSound;
	public int HP
	{
		get{return _HP;}
		protected set
		{
			// Clamped to the range 0 to MaxHP, so healing above the maximum is lost and damage
			// never makes HP negative.
			_HP = Mathf.RoundToInt(Mathf.Clamp(value, 0, MaxHP));
		}
	}
	public int MaxHP;
	public bool IsDestroyedOnDestruction;
	public GameObject DestructionEffect;         // Prefab of an explosion effect.
	public Transform DestructionEffectParent;
	public GameObject DestructionParent;
	
	public float DestuctionDelay;                               // The time delay between colision and actual object/s 
	private float TriggerStayTickRate = 0.2f;
	private float TriggerStayNextTick;

	[SerializeField]
	private bool Invulnerable;
	public bool IsInvulnerable{get{return Invulnerable;}}
	void Start ()
	{
		HP = MaxHP;
		if (DestructionParent == null)
		{
			DestructionParent = gameObject;
		}
	}
	
	void OnDestroy()
	{
		if (OnDestroyed != null)
		{
			OnDestroyed(this);
		}   
	}
	
	void OnTriggerEnter(Collider other)
	{
		DamageByOtherDestructable(other.gameObject);
		
	}
	
	void OnTriggerStay(Collider other)
	{
		// While contact continues, damage is applied at most once every 0.2 s.
		if(Time.time > TriggerStayNextTick)
		{
			DamageByOtherDestructable(other.gameObject);		
		}
	}

	public static bool IsGameObjectDestructable(GameObject other)
	{
		return (other.GetComponent<Destructable>() != null);
	}

	void DamageByOtherDestructable(GameObject other)
	{
		// Objects that share a tag never damage each other.
		if(other.tag == gameObject.tag)
		{
			return;
		}

		if(IsGameObjectDestructable(other))
		{
			Damage(1);		
			TriggerStayNextTick = Time.time + TriggerStayTickRate;
		}
	}

	/// <summary>
	/// Event amounts are the clamped difference; 2 damage at 1 HP reports 1.
	/// </summary>
	void AdjustHP(int newHPValue)
	{
		int originalHP = HP;
		HP = newHPValue;
		if (newHPValue < originalHP) //Lost HP
		{
			// The damage sound plays only when something listens to OnDamage.
			if (OnDamage != null)
			{
				OnDamage(this, originalHP-HP); //give event the amount of hp changed as a positive value
				if (OnDamageSound != null)
				{
					//play desired sound
					AudioManager.PlaySoundOnTarget(gameObject, gameObject, OnDamageSound, false);
				}
			}
		}
		else if (newHPValue > originalHP) //gained HP
		{
			if (OnHeal != null)
			{
				OnHeal(this, HP-originalHP); //give event the amount of hp changed as a positive value
			}
		}

		// This runs on every change while HP is 0, so healing by 0 at 0 HP raises OnDestruction
		// again.
		if (HP == 0)
		{
			if (OnDestruction != null)
			{
				OnDestruction(this);
			}
			if (IsDestroyedOnDestruction)
			{
				if (DestructionEffect != null)
				{
					// A destruction sound plays only when an effect prefab is set, because the
					// effect carries it.
					var effect = Instantiate(DestructionEffect, transform.position, DestructionEffect.transform.rotation) as GameObject;
					if (effect != null)
					{
						if (DestructionEffectParent != null)
						{
							effect.transform.SetParent(DestructionEffectParent);
						}
						AudioManager.PlaySoundOnTarget(gameObject, effect, OnDestructionSound, false);
					}
				}	
				Destroy (DestructionParent);
			}
		}
	}

	public void Damage(int damageAmount)
	{
		// Healing is applied even while invulnerable.
		if (!Invulnerable)
		{
			AdjustHP(HP-damageAmount);
		}
	}
	public void Heal(int healAmount)
	{
		AdjustHP(HP+healAmount);
	}

	//boolean method sets Invulnerablem director responsible to put damage stop
	public void ToggleInvulnerablity(bool Enabled)
	{
		Invulnerable = Enabled;
	}

	//done by director supplying duration, will stop damage for the duration
	public void SetInvoulnerability(float duration)
	{
		StartCoroutine(SetInvoulnerabilityAsync(duration));
	}

	/// <summary>
	/// Overlapping calls do not stack; the first one to finish clears invulnerability, including
	/// any set by ToggleInvulnerablity.
	/// </summary>
	private IEnumerator SetInvoulnerabilityAsync(float duration)
	{
		Invulnerable = true;
		yield return new WaitForSeconds(duration);
		Invulnerable = false;
	}
}
