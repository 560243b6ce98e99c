/// <summary>
/// Plain fields for one emblem record, copied later by EmblemsBalanceData.
/// </summary>
public class EmblemsBalanceDataDeserialize
{
	public string id;
	public int unlockLevel;
	public string name;
	public string description;
	public string icon;
	public int realPrice;
	public int moneyPrice;
	public bool needUnlock;
}
