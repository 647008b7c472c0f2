/*
 * Defines the base for job extensions that sit beside a BaseJob. The job hands itself in through
 * InitializeJobExtension. Subclasses supply a description and either a direct star reward or the
 * current and required amounts, from which GetStarReward works out stars against percentage
 * thresholds. After each scene load the extension reports itself to any JobTrackerGUI it finds.
 */
using UnityEngine;

[System.Serializable]
public class JobCompletionData {
    public int CurrentStars;
    public int BestStars;
}

[RequireComponent(typeof(BaseJob))]
public abstract class BaseJobExtension : MonoBehaviour {
    protected BaseJob _JobRef;

    [SerializeField]
    protected int _LocalizedDescription;

    [SerializeField]
    protected Sprite _ExtensionIcon;
    [SerializeField]
    protected int _MaximumStarReward;
    [SerializeField]
    protected int[] _StarRewardRequirements;

    public void InitializeJobExtension(BaseJob Job)
    {
        // Set before the subclass hook runs, so the hook can already use _JobRef.
        _JobRef = Job;
        OnInitializeJobExtension();
    }

    public Sprite GetExtensionIcon() {
        return _ExtensionIcon;
    }

    public string GetJobDescription() {
        return OnGetJobDescription();
    }

    public void SetLocalization(int LocalizationID) {
        _LocalizedDescription = LocalizationID;
    }

    /// <summary>
    /// Uses the subclass's direct reward when OnGetStarReward returns true. Otherwise it checks
    /// tiers from the highest star down and returns the first one whose threshold the
    /// current-to-required ratio meets, or 0.
    /// </summary>
    public int GetStarReward() {
        int Reward = 0;
        if (OnGetStarReward(out Reward))
            return Reward;

        float current_amount;
        int required_amount;
        GetDataForRewardCalculation(out current_amount, out required_amount);
        // With a RequiredAmount of 0, a positive amount gives Infinity and reaches the top tier,
        // while 0 / 0 gives NaN, which meets no threshold.
        float amount_relation = current_amount / required_amount;

        for (int i = _MaximumStarReward - 1; i >= 0; i--) {
            float StarRequirement = 1f;
            
            if(_StarRewardRequirements.Length > i) {
                StarRequirement = _StarRewardRequirements[i] / 100f;
            }
            else
            {
                int last_star_value_index = _StarRewardRequirements.Length - 1;
                int star_tiers_left = _MaximumStarReward - last_star_value_index;
                int last_star_value = 0;
                if(_StarRewardRequirements.Length > 0) {
                    last_star_value = _StarRewardRequirements[last_star_value_index];
                }
                else
                {
                    // Integer division: with no requirements and 3 maximum stars, tiers left is 4
                    // and this gives 100 / 3 = 33.
                    last_star_value = 100 / (star_tiers_left - 1);
                }

                // Steps up evenly from the last listed percentage. With {50} and 3 maximum stars
                // the step is (1 - 0.5) / 3 ≈ 0.167, so tier i=2 needs about 0.83. A ratio of 0.7
                // fails that tier, passes i=1's 0.67, and returns 2 stars.
                StarRequirement = (1f - last_star_value / 100f) / star_tiers_left;
                StarRequirement = last_star_value / 100f + StarRequirement * i;
            }

            if (amount_relation >= StarRequirement) {
                return i + 1;
            }
        }

        return 0;
    }

    void OnLevelWasLoaded(int Level) {
        // The subclass hook runs before the extension reports itself to a JobTrackerGUI, if one
        // exists in the new scene.
        OnLevelLoaded(Level);

        JobTrackerGUI jobTracker = FindObjectOfType<JobTrackerGUI>();

        if(jobTracker != null) {
            jobTracker.AddProgressForJob(this);
        }
    }
	
    #region Overrides
    /*
     * I intialize this component after the job is intialized
     */
    abstract protected void OnInitializeJobExtension();
    /*
     * I return this extension's job description
     */
    abstract protected string OnGetJobDescription();
    /*
     * I verify the current amount of things and return the progress of this extension.
     */
    virtual protected bool OnGetStarReward(out int Reward) {
        // Returning false makes GetStarReward fall back to the ratio calculation.
        Reward = 0;
        return false;
    }   

    virtual protected void GetDataForRewardCalculation(out float CurrentAmount, out int RequiredAmount) {
        // These defaults give 0 / 0, which is NaN, so an extension that overrides neither hook
        // earns 0 stars.
        CurrentAmount = 0;
        RequiredAmount = 0;
    }

    virtual protected void OnLevelLoaded(int Level) {

    }
    #endregion
}
