/*
 * Reports full progress on one chosen achievement when the sibling Destructable raises
 * OnDestruction; an inspector enum picks which Achievements ID is sent.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(Destructable))]
public class DestroyAchievement : MonoBehaviour {

public AchievementSelector    AffectedAchievement;

    private Destructable _DestructableRef;
    /// <summary>
    /// Maps the selector enum to the matching Achievements string; any value not listed gives an
    /// empty ID.
    /// </summary>
    private string AchievementID{
        get
        {
            switch(AffectedAchievement){
                case AchievementSelector.ACHIEVEMENT_ARSENAL_ID:
                return Achievements.ACHIEVEMENT_ARSENAL_ID;

                case AchievementSelector.ACHIEVEMENT_ECONOMY_BREAKDOWN_ID:
                return Achievements.ACHIEVEMENT_ECONOMY_BREAKDOWN_ID;

                case AchievementSelector.ACHIEVEMENT_OVERACHIEVER_ID :
                return Achievements.ACHIEVEMENT_OVERACHIEVER_ID ;

                case AchievementSelector.ACHIEVEMENT_STAR_PILOT_ID:
                return Achievements.ACHIEVEMENT_STAR_PILOT_ID;

                case AchievementSelector.ACHIEVEMENT_WAR_HERO_ID:
                return Achievements.ACHIEVEMENT_WAR_HERO_ID  ;

                default:
                return string.Empty;
            }
        }
    }

	// Use this for initialization
	void Start () {
        _DestructableRef = GetComponent<Destructable>();
        // The handler is subscribed in Start, so a destruction before Start has run is not
        // reported.
        _DestructableRef.OnDestruction += OnDestroyed;
	}

    private void OnDestroyed(Destructable source) {
        // A value of 100 marks the achievement as complete; the callback ignores whether the
        // report succeeded.
        Social.ReportProgress(AchievementID, 100f, success => { });
    }
}
