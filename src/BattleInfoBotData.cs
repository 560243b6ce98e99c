/// <summary>
/// Holds one bot's battle values as public fields, with no behaviour of its own.
/// </summary>
public class BattleInfoBotData
{
    public int hp;
    public int id;
    public string weaponId;
    public int maxHp;
    public int spawn;
    public int timeRespawn;
    public int countPlayers;
    public int targetId;
    public int targetSpawn;
}
