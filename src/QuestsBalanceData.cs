/// <summary>
/// Daily quest record with public setters and two constructors. It can be built empty and filled
/// one property at a time, or copied from QuestsBalanceDataDeserialize.
/// </summary>
public class QuestsBalanceData
{
	/// <summary>
	/// Leaves every string null, every number zero and both flags false.
	/// </summary>
	public QuestsBalanceData()
	{
	}

	/// <summary>
	/// Copies all fourteen fields; a null data argument throws at the first read.
	/// </summary>
	public QuestsBalanceData(QuestsBalanceDataDeserialize data)
	{
		ticketsReward = data.ticketsReward;
		description = data.description;
		eventCount = data.eventCount;
		icon = data.icon;
		name = data.name;
		priority = data.priority;
		id = data.id;
		eventName = data.eventName;
		moneyReward = data.moneyReward;
		active = data.active;
		realReward = data.realReward;
		expReward = data.expReward;
		level = data.level;
		isCounter = data.isCounter;
	}

	public int ticketsReward { get; set; }
	public string description { get; set; }
	public int eventCount { get; set; }
	public string icon { get; set; }
	public string name { get; set; }
	public int priority { get; set; }
	public string id { get; set; }
	public string eventName { get; set; }
	public int moneyReward { get; set; }
	public bool active { get; set; }
	public int realReward { get; set; }
	public int expReward { get; set; }
	public int level { get; set; }
	public bool isCounter { get; set; }
}
