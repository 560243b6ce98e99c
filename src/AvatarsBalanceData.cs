/// <summary>
/// Read-only avatar record. The constructor copies the id, name, description, icon, unlock level,
/// both prices and the needUnlock flag from AvatarsBalanceDataDeserialize.
/// </summary>
public class AvatarsBalanceData
{
	/// <summary>
	/// A null avatarsData throws at the first field read.
	/// </summary>
	public AvatarsBalanceData(AvatarsBalanceDataDeserialize avatarsData)
	{
		id = avatarsData.id;
		name = avatarsData.name;
		description = avatarsData.description;
		unlockLevel = avatarsData.unlockLevel;
		icon = avatarsData.icon;
		realPrice = avatarsData.realPrice;
		moneyPrice = avatarsData.moneyPrice;
		needUnlock = avatarsData.needUnlock;
	}
	public string id { get; private set; }
	public int unlockLevel { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public int realPrice { get; private set; }
	public int moneyPrice { get; private set; }
	public bool needUnlock { get; private set; }
}
