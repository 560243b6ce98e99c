/*
 * Wraps one deserialized achievement record in an object whose properties only the class can set.
 * The constructor copies every field from AchievementsBalanceDataDeserialize, and other code can
 * then read the values but not change them.
 */
using System.Collections.Generic;

public class AchievementsBalanceData
{
	public AchievementsBalanceData(AchievementsBalanceDataDeserialize data)
	{
		id = data.id;
		name = data.name;
		description = data.description;
		icon = data.icon;
		level = data.level;
		eventId = data.eventId;
		eventCount = data.eventCount;
		expReward = data.expReward;
		moneyReward = data.moneyReward;
		realReward = data.realReward;
		ticketsReward = data.ticketsReward;
		priority = data.priority;
		isActive = data.isActive;
		isCounter = data.isCounter;
		isFullCount = data.isFullCount;
		// The source list is shared, not copied, so later changes to data.unlocks also show up in
		// this property.
		unlocks = data.unlocks;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public int level { get; private set; }
	public string eventId { get; private set; }
	public int eventCount { get; private set; }
	public int expReward { get; private set; }
	public int moneyReward { get; private set; }
	public int realReward { get; private set; }
	public int ticketsReward { get; private set; }
	public int priority { get; private set; }
	public bool isActive { get; private set; }
	public bool isCounter { get; private set; }
	public bool isFullCount { get; private set; }
	public List<string> unlocks { get; private set; }
}
