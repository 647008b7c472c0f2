/*
 * On start, finds the object tagged "Adservice" and makes one random ad attempt through its
 * AdService; the result is not used.
 */
using UnityEngine;
using Soomla.Store;

public class RandomAdInvoker : MonoBehaviour 
{
	private AdService _AdServiceProvider;
	// Use this for initialization
	void Start ()
	{
		GameObject Adservice = GameObject.FindGameObjectWithTag("Adservice");
		if (Adservice) 
		{
			_AdServiceProvider = Adservice.GetComponent<AdService>();
			if (_AdServiceProvider)
			{
				_AdServiceProvider.RandomAdShowing();
			}
		}
	}


}
