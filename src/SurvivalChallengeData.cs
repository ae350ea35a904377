/*
 * Serializable survival challenge row whose Init publishes it through the static Instance.
 */
using System;
[Serializable]
public class SurvivalChallengeData
{
    public int id;
    public int number;
    public int deathNumber;
    public int dekaronTime;
    public int lastTime;
    public string rankAward;
    public string shutdown;
    public static SurvivalChallengeData Instance;
    /// <summary>
    /// Each call overwrites Instance, so the last row initialized wins; before any call Instance is
    /// null.
    /// </summary>
    public void Init()
    {
        Instance = this;
    }
}
