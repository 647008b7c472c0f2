using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup with a localized message and confirm / cancel buttons that close it.
/// </summary>
[AddComponentMenu("Scripts/GUI/Popup GUI")]
public class PopupGUI : MonoBehaviour
{
    #region Fields

    public Text MessageText;
    public Button ConfirmButton;
    public Button CancelButton;

    #endregion

    #region Public Functions

    /// <summary>
    /// Shows the localized text with each {Name} replaced by its Value. Each button (when set)
    /// calls its callback (when given) and closes the popup.
    /// </summary>
    public void InitializePopup(int LocalizationID, LocalizationVariablePair[] Variables, System.Action OnConfirm, System.Action OnCancel = null)
    {
        string text = Localization.GetLocalization(LocalizationID);
        if (Variables != null)
        {
            foreach (LocalizationVariablePair variable in Variables)
            {
                text = text.Replace("{" + variable.Name + "}", variable.Value);
            }
        }
        MessageText.text = text;

        if (ConfirmButton != null)
        {
            ConfirmButton.onClick.AddListener(() => Close(OnConfirm));
        }
        if (CancelButton != null)
        {
            CancelButton.onClick.AddListener(() => Close(OnCancel));
        }
    }

    #endregion

    #region Private Functions

    private void Close(System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
        Destroy(gameObject);
    }

    #endregion
}
