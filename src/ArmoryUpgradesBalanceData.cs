/// <summary>
/// Read-only snapshot of one armory upgrade record, built by copying all thirteen fields of
/// ArmoryUpgradesBalanceDataDeserialize in the constructor.
/// </summary>
public class ArmoryUpgradesBalanceData
{
	/// <summary>
	/// The class has no parameterless constructor, so every instance starts from a deserialized
	/// record.
	/// </summary>
	public ArmoryUpgradesBalanceData(ArmoryUpgradesBalanceDataDeserialize armoryUpgrades)
	{
		hp = armoryUpgrades.hp;
		description = armoryUpgrades.description;
		moneyPrice = armoryUpgrades.moneyPrice;
		headshotProtect = armoryUpgrades.headshotProtect;
		armory = armoryUpgrades.armory;
		timeout = armoryUpgrades.timeout;
		name = armoryUpgrades.name;
		id = armoryUpgrades.id;
		invisible = armoryUpgrades.invisible;
		lvl = armoryUpgrades.lvl;
		type = armoryUpgrades.type;
		// armoryName is copied as a plain string and is not resolved to any armory object here.
		armoryName = armoryUpgrades.armoryName;
		rating = armoryUpgrades.rating;
	}

	public int hp { get; private set; }
	public string description { get; private set; }
	public int moneyPrice { get; private set; }
	public float headshotProtect { get; private set; }
	public int armory { get; private set; }
	public int timeout { get; private set; }
	public string name { get; private set; }
	public string id { get; private set; }
	public int invisible { get; private set; }
	public int lvl { get; private set; }
	public string type { get; private set; }
	public string armoryName { get; private set; }
	public int rating { get; private set; }
}
