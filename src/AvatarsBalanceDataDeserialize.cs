/// <summary>
/// Plain fields for one avatar record, copied later into AvatarsBalanceData.
/// </summary>
public class AvatarsBalanceDataDeserialize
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
