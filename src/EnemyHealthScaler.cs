/*
 * At Start, raises the sibling Destructable's MaxHP by two offsets and then heals it to the new
 * maximum. One offset comes from the account's Fame through
 * SessionTrecker.GetLifetimeScoreMultiplier, and the other from the session's ScoreMultiplier.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Enemy Controller/Enemy Health Scaler")]
[RequireComponent(typeof(Destructable))]
public class EnemyHealthScaler : MonoBehaviour {

	#region Public Variables

	public float LifetimeMultiplierModifier = 0.1f;
	public float SessionMultiplierModifier = 0.33f;

	#endregion

	#region Public Methods
	
	#endregion

	#region MonoBehaviour Eventsd

	private void Start() {
		//derrive max hp from lifetime and session score multiplier muliplied by the health scaler.
		Destructable destructable = GetComponent<Destructable>();
		if (destructable != null) {
			float lifetimeHPOffset = 0;
			float sessionHPOffset = 0;
			JobOwnerAccount portalAccount = FindObjectOfType<JobOwnerAccount>();
			int fame = 0;
			if (portalAccount != null) {
				fame = portalAccount.Fame;
			}
			lifetimeHPOffset = destructable.MaxHP * (SessionTrecker.GetLifetimeScoreMultiplier(fame, true) * LifetimeMultiplierModifier);

			SessionTrecker sessionTracker = FindObjectOfType<SessionTrecker>();
			int multiplier = 0;
			if (sessionTracker != null) {
				multiplier = sessionTracker.ScoreMultiplier;
			}
			sessionHPOffset = destructable.MaxHP * (multiplier * SessionMultiplierModifier);

			// For example, MaxHP 100 with a lifetime multiplier of 2 and a session multiplier of 3
			// gives 100 + 100*0.2 + 100*0.99 = 219. A missing account counts as fame 0, and a
			// missing tracker counts as multiplier 0.
			destructable.MaxHP = Mathf.RoundToInt(destructable.MaxHP + lifetimeHPOffset + sessionHPOffset);
			destructable.Heal(destructable.MaxHP);
		}
	}

	#endregion
}
