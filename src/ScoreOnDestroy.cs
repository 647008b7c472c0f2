/*
 * Adds Score to the scene's session tracker each time the Destructable on this object raises
 * OnDestruction, scaled by fame and session multipliers.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class ScoreOnDestroy : MonoBehaviour {
	public int Score;
	public SessionTrecker Tracker;

	void Start()
	{
		Tracker = FindObjectOfType<SessionTrecker>();
		GetComponent<Destructable>().OnDestruction += new DestructionEventHandler(GiveScore);
	}
	
	void GiveScore(Destructable scource)
	{
		if (scource != null && Tracker != null)
		{
			JobOwnerAccount account = FindObjectOfType<JobOwnerAccount>();
			int LifetimeScore = 0;
			if (account!= null)
			{
				LifetimeScore = Mathf.RoundToInt(SessionTrecker.GetLifetimeScoreMultiplier(account.Fame,true));
			}
			// The multiplier is at least 1. A lifetime value of 2 plus a session multiplier of 3
			// gives Score×5, while a sum of 0 or less leaves Score unscaled.
			Tracker.ScorePoints += (ulong)(Score*Mathf.Max(1,LifetimeScore+Tracker.ScoreMultiplier));
		}
	}
}
