/*
 * Flashes the renderer's material to DamageColor or HealColor whenever DamageTarget is damaged or
 * healed. It then fades back toward the color the material had when the flash began.
 */
using UnityEngine;
using System.Collections;

//add destructable object on which you want a flash effect on damage or heal
public class DEBUG_Destructor : MonoBehaviour 
{
	public Destructable			DamageTarget;
	public Color				DamageColor;
	public Color				HealColor;
	
	// Use this for initialization
	void Start () 
	{
		// Subscribes in Start, so DamageTarget must be assigned by then.
		DamageTarget.OnDamage += new DamageEventHandler(DamageIndication);
		DamageTarget.OnHeal +=   new HealEventHandler(HealIndication);
	}
	
	void DamageIndication(Destructable source,int damageAmount)
	{
		StartCoroutine(ObjectFlash(DamageColor,0.5f,40));
	}
	
	void HealIndication(Destructable source,int damageAmount)
	{
		StartCoroutine(ObjectFlash(HealColor,0.5f,40));
	}
	
	/// <summary>
	/// Fades in Stages steps of FlashTime/Stages seconds each. With 0.5 s and 40 stages, every
	/// 0.0125 s the blend moves 0.025 toward originalColor.
	/// </summary>
	private IEnumerator ObjectFlash(Color flashColor,float FlashTime, int Stages)
	{
		float progress = 0;
		Color originalColor = renderer.material.color;
		renderer.material.color = flashColor;
		bool fadeProgress = true;
		while(fadeProgress)
		{
			renderer.material.color = Color.Lerp(flashColor,originalColor,progress);
			progress += 1f/Stages;
			if (progress >= 1.0f)
			{
				fadeProgress = false;
			}
			yield return new WaitForSeconds(FlashTime/Stages);
		}
	}
}
