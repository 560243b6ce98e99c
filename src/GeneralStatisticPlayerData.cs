/// <summary>
/// Plain holder for a player's overall battles, wins, rifle and sniper accuracy, kills and
/// headshots.
/// </summary>
public class GeneralStatisticPlayerData
{

    public string Name;

    public int CountBattles;

    public int CountWins;

    public float AccurRifle;

    public float AccurSniper;

    public int CountKills;

    public int CountHeadShots;

}
