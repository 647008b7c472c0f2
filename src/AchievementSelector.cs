/// <summary>
/// Names the IDs of Achievements, so a component can pick one in the inspector.
/// </summary>
public enum AchievementSelector
{
    ACHIEVEMENT_ARSENAL_ID,
    ACHIEVEMENT_STAR_PILOT_ID,
    ACHIEVEMENT_WAR_HERO_ID,
    ACHIEVEMENT_ECONOMY_BREAKDOWN_ID,
    ACHIEVEMENT_OVERACHIEVER_ID
}
