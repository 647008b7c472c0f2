using UnityEngine;

/// <summary>
/// Tracks the score of one play session and its multiplier, raised by each cleared wave.
/// </summary>
[AddComponentMenu("Scripts/Session/Session Trecker")]
public class SessionTrecker : MonoBehaviour {
    public int ScoreMultiplier = 0;
    public ulong ScorePoints;

    public void OnEnemyWaveCleared() {
        ScoreMultiplier++;
    }

    /// <summary>
    /// One multiplier point per 100 fame (Fame / 100, fractions kept), plus the base multiplier 1
    /// when IncludeBaseMultiplier is true.
    /// </summary>
    public static float GetLifetimeScoreMultiplier(int Fame, bool IncludeBaseMultiplier) {
        float multiplier = Fame / 100f;
        if (IncludeBaseMultiplier) {
            multiplier += 1f;
        }
        return multiplier;
    }
}
