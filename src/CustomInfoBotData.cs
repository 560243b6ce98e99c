/// <summary>
/// Carries a bot's profile and session values, such as weapon, energy, squad, battle mode and
/// location, as public fields with no logic.
/// </summary>
public class CustomInfoBotData
{
    public string weaponActive;
    public int resource_energy;
    public string name;
    public string id;
    public string squadId;
    public string login_device;
    public float timeWakeUp;
    public bool isRepeatBattle;
    public BattleType modeBattle;
    public int countShoots;
    public string location;
    public int pointMastering;
}
