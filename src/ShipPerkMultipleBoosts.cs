/*
 * Groups several perks: SetupPlayer applies each child perk in array order, and its own
 * localization value is empty.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Ships/Ship Perk - Multiple Boosts")]
public class ShipPerkMultipleBoosts : ShipPerk
{
    public string PerkDescription;
    public ShipPerk[] Perks;

    public override void SetupPlayer()
    {
        foreach (ShipPerk Perk in Perks)
        {
            Perk.SetupPlayer();
        }
    }

    protected override string GetVariableForLocalization()
    {
        return string.Empty;
    }
}
