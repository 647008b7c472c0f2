/*
 * Sets the renderer's material to a damage or heal color for FlashTime seconds whenever
 * DamageTarget reports damage or healing, then restores the color read in Start.
 */
using UnityEngine;
using System.Collections;

public class DamageFlasher : MonoBehaviour 
{
	public Destructable DamageTarget;
	public float FlashTime;
	public Color DamageFlashColor;
	public Color HealFlashColor;

	/// <summary>
	/// Read once in Start, so overlapping flashes all end on this color rather than on each
	/// other's.
	/// </summary>
	private Color OriginalColor;
	// Use this for initialization
	void Start () 
	{
		OriginalColor = renderer.material.color;
		DamageTarget.OnDamage += new DamageEventHandler(DamageIndication);
		DamageTarget.OnHeal +=   new HealEventHandler(HealIndication);
	}

	void DamageIndication(Destructable source,int damageAmount)
	{
		StartCoroutine(ObjectFlash(DamageFlashColor));
	}

	void HealIndication(Destructable source,int healAmount)
	{
		StartCoroutine(ObjectFlash(HealFlashColor));
	}

	private IEnumerator ObjectFlash(Color flashColor)
	{
		renderer.material.color = flashColor;
		yield return new WaitForSeconds(FlashTime);
		renderer.material.color = OriginalColor;
	}


}
