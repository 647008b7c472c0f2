using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a picked-up amount, e.g. "+250 BLUE", and removes its object after Lifetime seconds.
/// </summary>
[AddComponentMenu("Scripts/Resources/Resource Pickup Notification GUI")]
public class ResourcePickupNotificationGUI : MonoBehaviour
{
    public Text AmountText;
    public float Lifetime = 1.5f;

    public void InitializeResourcePickupGUI(ResourceTypes type, int amount)
    {
        AmountText.text = "+" + amount + " " + type;
        Destroy(gameObject, Lifetime);
    }
}
