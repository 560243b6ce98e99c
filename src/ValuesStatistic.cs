/// <summary>
/// Holds a player's counts of battles, wins, shots, shot goals, kills and head kills, plus accuracy
/// as a float.
/// </summary>
public class ValuesStatistic
{

    public int intMyCountBattles;
    public int intMyCountWins;
    public int intMyCountShots;
    public int intMyCountShotsGoal;
    public int intMyCountKills;
    public int intMyCountKillsHead;
    public float intMyAccuracy;
}
