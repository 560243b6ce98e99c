/// <summary>
/// One scoreboard row per player: id, name, hp, points, kills, deaths, weapon and squad.
/// </summary>
public class PlayerStatisticData
{
    public int id;
    public string name;
    public int hp;
    public int points;
    public int kill;
    public int death;
    public string weapon;
    public string squad;
}
