/// <summary>
/// Plain public fields for one armory record, filled by deserialization and then handed to the
/// ArmoryBalanceData constructor.
/// </summary>
public class ArmoryBalanceDataDeserialize
{
	public int hp;
	public string description;
	public string name;
	public string id;
	public string model3d;
	public float headshotProtect;
	public int armory;
	public int realPrice;
	public int moneyPrice;
	public int invisible;
	public int unlockLevel;
	public int rating;
	public bool needUnlock;
}
