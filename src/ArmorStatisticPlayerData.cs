/// <summary>
/// Plain holder for one armor's name, counts of battles, hits and upgrades, plus Cam.
/// </summary>
public class ArmorStatisticPlayerData
{

    public string Name;

    public int CountBattles;

    public int CountHits;

    public int CountUpgrades;

    public string Cam;

}
