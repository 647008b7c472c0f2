/*
 * Raises the movement speed of the first PlayerController found by a flat amount, and shows that
 * boost as a percentage of the prefab's base speed.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Ship Perk - Maneuver Boost")]
public class ShipPerkManeuverBoost : ShipPerk
{
    public float ManeuverBoost;
    public PlayerController PlayerControllerPrefab;

    public override void SetupPlayer()
    {
        PlayerController player = GameObject.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            player.MovementSpeed += ManeuverBoost;
        }
    }

    protected override string GetVariableForLocalization()
    {
        // For example, a boost of 1.5 on a prefab speed of 10 gives "+15 %".
        // PlayerControllerPrefab must be assigned for this to work.
        return "+" + Mathf.RoundToInt((ManeuverBoost / PlayerControllerPrefab.MovementSpeed) * 100) + " %";
    }

}
