using UnityEngine;

/// <summary>
/// The player's resource stock, one CustomPlayerPrefs entry per type ("Resource_blue", ...).
/// </summary>
[AddComponentMenu("Scripts/Accounts/Resource Storage Owner Account")]
public class ResourceStorageOwnerAccount : MonoBehaviour
{
    public int BaseResourceCapacity = 1000;
    public int ResourceCapacityPerUpgrade = 500;

    public int GetResource(ResourceTypes ResourceType)
    {
        return CustomPlayerPrefs.GetEntry<int>(GetKey(ResourceType));
    }

    //Sets the stock of the type (SetEntry saves it)
    public void SetResource(ResourceTypes ResourceType, int Amount)
    {
        CustomPlayerPrefs.SetEntry(GetKey(ResourceType), Amount);
    }

    public void ModResource(ResourceTypes ResourceType, int Delta)
    {
        SetResource(ResourceType, GetResource(ResourceType) + Delta);
    }

    private static string GetKey(ResourceTypes ResourceType)
    {
        return "Resource_" + ResourceType.ToString().ToLower();
    }
}
