using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu; its start button is locked while the player signs in.
/// </summary>
[AddComponentMenu("Scripts/GUI/Main Menu GUI")]
public class MainMenuGUI : MonoBehaviour
{
    public Button StartButton;

    public void ToggleStartButton(bool Enabled)
    {
        StartButton.interactable = Enabled;
    }
}
