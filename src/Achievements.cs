/*
 * Holds the achievement ID strings as static fields; DestroyAchievement maps its selector enum
 * onto these when it reports achievement progress.
 */
using UnityEngine;

public class Achievements{
	public static string ACHIEVEMENT_ARSENAL_ID = "<arsenal-achievement-id>";
	public static string ACHIEVEMENT_STAR_PILOT_ID = "<star-pilot-achievement-id>";
	public static string ACHIEVEMENT_WAR_HERO_ID  = "<war-hero-achievement-id>";
	public static string ACHIEVEMENT_ECONOMY_BREAKDOWN_ID = "<economy-breakdown-achievement-id>";
	public static string ACHIEVEMENT_OVERACHIEVER_ID  = "<overachiever-achievement-id>";
}
