/// <summary>
/// Read-only view of one armory record: the constructor copies each of the thirteen fields from
/// ArmoryBalanceDataDeserialize one-to-one, and the private setters keep them fixed afterwards.
/// </summary>
public class ArmoryBalanceData
{
	/// <summary>
	/// Nothing is checked or converted: a null armoryData throws at the first read, and zero or
	/// negative prices are kept unchanged.
	/// </summary>
	public ArmoryBalanceData(ArmoryBalanceDataDeserialize armoryData)
	{
		hp = armoryData.hp;
		description = armoryData.description;
		name = armoryData.name;
		id = armoryData.id;
		model3d = armoryData.model3d;
		headshotProtect = armoryData.headshotProtect;
		armory = armoryData.armory;
		realPrice = armoryData.realPrice;
		moneyPrice = armoryData.moneyPrice;
		invisible = armoryData.invisible;
		unlockLevel = armoryData.unlockLevel;
		rating = armoryData.rating;
		needUnlock = armoryData.needUnlock;
	}
	public int hp { get; private set; }
	public string description { get; private set; }
	public string name { get; private set; }
	public string id { get; private set; }
	public string model3d { get; private set; }
	public float headshotProtect { get; private set; }
	public int armory { get; private set; }
	public int realPrice { get; private set; }
	public int moneyPrice { get; private set; }
	public int invisible { get; private set; }
	public int unlockLevel { get; private set; }
	public int rating { get; private set; }
	public bool needUnlock { get; private set; }
}
