/// <summary>
/// Read-only emblem record with the same shape as AvatarsBalanceData: the constructor copies the
/// id, texts, icon, unlock level, both prices and needUnlock from EmblemsBalanceDataDeserialize.
/// </summary>
public class EmblemsBalanceData
{
	/// <summary>
	/// Reads emblemsData straight away, so a null argument throws.
	/// </summary>
	public EmblemsBalanceData(EmblemsBalanceDataDeserialize emblemsData)
	{
		id = emblemsData.id;
		name = emblemsData.name;
		description = emblemsData.description;
		unlockLevel = emblemsData.unlockLevel;
		icon = emblemsData.icon;
		realPrice = emblemsData.realPrice;
		moneyPrice = emblemsData.moneyPrice;
		needUnlock = emblemsData.needUnlock;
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
