/// <summary>
/// Plain holder for one weapon's name, battles, wins, kills, headshots, accuracy, upgrade count and
/// Cam.
/// </summary>
public class WeaponStatisticPlayerData
{

    public string Name;

    public int CountBattles;

    public int CountWins;

    public int CountKills;

    public int CountHeadShots;

    public float Accur;

    public int CountUpgrades;

    public string Cam;

}
