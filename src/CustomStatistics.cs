/// <summary>
/// Read-only view of one player's battle session statistics: every property has a private setter,
/// and SetCustomStatistics copies all eleven values at once from a CustomStatisticsDeserialize.
/// Because this is a struct, calling SetCustomStatistics on a copy, such as a value returned by a
/// property, changes only that copy.
/// </summary>
public struct CustomStatistics
{
    public float timeOfBirth { get; private set; }

    public int battleSessionPoints { get; private set; }

    public float battleSessionTime { get; private set; }

    public float battleSessionDownTime { get; private set; }

    public float myLastDeathTimestamp { get; private set; }

    public float myJoinBattleTimestamp { get; private set; }

    public int myDeaths { get; private set; }

    public bool isFirstBlood { get; private set; }

    public int killsSeries { get; private set; }

    public int headshots { get; private set; }

    public int points { get; private set; }

    /// <summary>
    /// Copies the values one for one with no checks, so passing a source that was just cleared by
    /// ResetStatistics zeroes this view and sets isFirstBlood to false.
    /// </summary>
    public void SetCustomStatistics(CustomStatisticsDeserialize customStatistics)
    {
        timeOfBirth = customStatistics.timeOfBirth;
        battleSessionPoints = customStatistics.battleSessionPoints;
        battleSessionTime = customStatistics.battleSessionTime;
        battleSessionDownTime = customStatistics.battleSessionDownTime;
        myLastDeathTimestamp = customStatistics.myLastDeathTimestamp;
        myJoinBattleTimestamp = customStatistics.myJoinBattleTimestamp;
        myDeaths = customStatistics.myDeaths;
        isFirstBlood = customStatistics.isFirstBlood;
        killsSeries = customStatistics.killsSeries;
        headshots = customStatistics.headshots;
        points = customStatistics.points;
    }
}
