/// <summary>
/// Public fields for one daily quest record, filled by deserialization and copied by the
/// QuestsBalanceData constructor.
/// </summary>
public class QuestsBalanceDataDeserialize
{
	public int ticketsReward;
	public string description;
	public int eventCount;
	public string icon;
	public string name;
	public int priority;
	public string id;
	public string eventName;
	public int moneyReward;
	public bool active;
	public int realReward;
	public int expReward;
	public int level;
	public bool isCounter;
}
