/// <summary>
/// The storefronts that a build can report analytics for.
/// </summary>
public enum AnalyticsApps
{
    AMAZON,
    GOOGLE_PLAY
}
