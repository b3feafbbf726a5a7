using UnityEngine;

/// <summary>
/// Turns what is left of a time trial into its score.
/// </summary>
public static class ScoreCalculator
{
    /// <summary>
    /// The time-trial score: remaining seconds times SCORE_MULTIPLIER, rounded down. For example,
    /// 9 seconds give 999; no time left gives 0.
    /// </summary>
    public static int CalculateScoreFromTime(float remainingTime)
    {
        return Mathf.FloorToInt(Mathf.Max(0f, remainingTime) * GameDefine.SCORE_MULTIPLIER);
    }
}
