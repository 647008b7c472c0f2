/*
 * Raises the damage of every available weapon on the player's WeaponUpgradeStatus, first by a flat
 * amount and then by a percentage. The label shows only the percentage part.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Ship Perk - Weapon Boost")]
public class ShipPerkWeaponBoost : ShipPerk
{
    public int WeaponDamageFlatBonus;
    public int WeaponDamagePercentageBonus;

    public override void SetupPlayer()
    {
        PlayerController player = GameObject.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            WeaponUser weapons = player.GetComponent<WeaponUser>();
            if (weapons != null)
            {
                foreach (Weapon weapon in weapons.AvailableWeapons)
                {
                    DamageFunctionality damage = weapon.GetComponent<DamageFunctionality>();
                    if (damage != null)
                    {
                        // The flat bonus is added before the percentage is applied, for example
                        // (20 + 4) × 1.1 = 26.4, which rounds to 26. Each call applies the bonus
                        // again on top of the damage already changed.
                        damage.Damage = Mathf.RoundToInt((damage.Damage + WeaponDamageFlatBonus) * (1 + WeaponDamagePercentageBonus / 100f));
                    }
                }
            }
        }
    }


    protected override string GetVariableForLocalization()
    {
        return "+" + WeaponDamagePercentageBonus + " %";
    }
}
