/// <summary>
/// Public fields for one armory upgrade record, set by deserialization and copied by the
/// ArmoryUpgradesBalanceData constructor.
/// </summary>
public class ArmoryUpgradesBalanceDataDeserialize
{
	public int hp;
	public string description;
	public int moneyPrice;
	public float headshotProtect;
	public int armory;
	public int timeout;
	public string name;
	public string id;
	public int invisible;
	public int lvl;
	public string type;
	public string armoryName;
	public int rating;
}
