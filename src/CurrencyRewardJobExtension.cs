using UnityEngine;

/// <summary>
/// The currency that a job pays. BaseJob leaves it out of the star rating.
/// </summary>
[AddComponentMenu("Scripts/Job System/Currency Reward Job Extension")]
public class CurrencyRewardJobExtension : BaseJobExtension {
    #region Overrides
    protected override void OnInitializeJobExtension() {
    }

    protected override string OnGetJobDescription() {
        return Localization.GetLocalization(_LocalizedDescription);
    }
    #endregion
}
