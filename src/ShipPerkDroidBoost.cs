/*
 * Adds DroidBonus to the Droids count on the PlayerDeathHandler of the first PlayerController
 * found. Nothing happens if either is missing.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Ship Perk - Droid Boost")]
public class ShipPerkDroidBoost : ShipPerk
{
    public int DroidBonus;
    
    public override void SetupPlayer()
    {
        PlayerController player = GameObject.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            PlayerDeathHandler playerHealth = player.GetComponent<PlayerDeathHandler>();
            if (playerHealth != null)
            {
                // Each call adds the bonus again, so running SetupPlayer twice doubles the gain.
                playerHealth.Droids += DroidBonus;
            }
        }
    }

    protected override string GetVariableForLocalization()
    {
        return "+" + DroidBonus;
    }
}
