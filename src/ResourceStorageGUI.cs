using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's stock of each resource type, one "TYPE: amount" line each, refreshed on
/// Start and on OnResourceHarvested.
/// </summary>
[AddComponentMenu("Scripts/Resources/Resource Storage GUI")]
public class ResourceStorageGUI : MonoBehaviour
{
    public Text AmountsText;

    void Start()
    {
        Refresh();
    }

    //Broadcast by HangarGeneratorHandler after a harvest
    void OnResourceHarvested()
    {
        Refresh();
    }

    private void Refresh()
    {
        ResourceStorageOwnerAccount account = FindObjectOfType<ResourceStorageOwnerAccount>();
        string text = "";
        foreach (ResourceTypes type in System.Enum.GetValues(typeof(ResourceTypes)))
        {
            text += type + ": " + account.GetResource(type) + "\n";
        }
        AmountsText.text = text.TrimEnd('\n');
    }
}
