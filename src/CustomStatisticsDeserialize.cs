/// <summary>
/// Mutable, field-for-field counterpart of CustomStatistics that serves as the source for
/// SetCustomStatistics.
/// </summary>
public struct CustomStatisticsDeserialize
{
    public float timeOfBirth;
    public int battleSessionPoints;
    public float battleSessionTime;
    public float battleSessionDownTime;
    public float myLastDeathTimestamp;
    public float myJoinBattleTimestamp;
    public int myDeaths;
    public bool isFirstBlood;
    public int killsSeries;
    public int headshots;
    public int points;

    /// <summary>
    /// Sets every counter and timestamp to 0 and isFirstBlood to false. As a struct method, it
    /// clears only the instance it is called on; copies already handed to SetCustomStatistics keep
    /// their values.
    /// </summary>
    public void ResetStatistics()
    {
        timeOfBirth = 0;
        battleSessionPoints = 0;
        timeOfBirth = 0;
        battleSessionPoints = 0;
        battleSessionTime = 0;
        battleSessionDownTime = 0;
        myLastDeathTimestamp = 0;
        myJoinBattleTimestamp = 0;
        myDeaths = 0;
        killsSeries = 0;
        headshots = 0;
        isFirstBlood = false;
        points = 0;
    }

    /// <summary>
    /// Nested struct that wraps one private AbilityType field.
    /// </summary>
    public struct AbilityData
    {
        private AbilityType abilityType;
    }
}
