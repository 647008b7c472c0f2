/*
 * Randomly asks the scene's AdMediator for an ad unless the "no_ads" store item is owned. Returns
 * true only when an ad was requested.
 */
using UnityEngine;
using Soomla.Store;

public class AdService : MonoBehaviour 
{
	public float AdChance;
	public bool RandomAdShowing()
	{
		print ("Post initialization");
		if (StoreInventory.GetItemBalance("no_ads") == 0)
		{
			//ads are not already purchased
			print ("No ads not purchased");
			float chance = Random.Range(0,1.0f);	
			// The roll is in [0, 1], so an AdChance of 0.25 passes about a quarter of calls.
			if (chance <= AdChance)
			{
				//show ad
				print ("Show AD automatically"+chance + " "+AdChance);
				AdMediator _AdService = FindObjectOfType<AdMediator>();
				if (_AdService != null)
				{
					_AdService.ShowAd();
					return true;
				}
			}
			else
			{
				print ("Not now "+ chance + " "+ AdChance);
			}
		}
		else
		{
			print ("No ads blocking ad showing");
		}
		return false;
	}

}
