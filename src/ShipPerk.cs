using UnityEngine;

/// <summary>
/// Base for ship perks: each subclass applies its effect to the player and supplies a formatted
/// value, which is wrapped under the localization key "Value".
/// </summary>
public abstract class ShipPerk : MonoBehaviour 
{
    public string Name;
    public int LocalizedName;

    public abstract void SetupPlayer();
    protected abstract string GetVariableForLocalization();

    public LocalizationVariablePair GetLocalizationVariable()
    {
        return new LocalizationVariablePair("Value", GetVariableForLocalization());
    }

}
