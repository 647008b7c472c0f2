using UnityEngine;

/// <summary>
/// The player's remaining droids (ship perks add to them).
/// </summary>
[AddComponentMenu("Scripts/Player/Player Death Handler")]
public class PlayerDeathHandler : MonoBehaviour
{
	public int Droids;
}
