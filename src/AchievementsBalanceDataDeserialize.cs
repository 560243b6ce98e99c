/*
 * Holds one achievement record as plain public fields for a deserializer to fill;
 * AchievementsBalanceData then copies them.
 */
using System.Collections.Generic;

public class AchievementsBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public string icon;
	public int level;
	public string eventId;
	public int eventCount;
	public int expReward;
	public int moneyReward;
	public int realReward;
	public int ticketsReward;
	public int priority;
	public bool isActive;
	public bool isCounter;
	public bool isFullCount;
	/// <summary>
	/// Starts as an empty list, so a new instance never has a null unlocks list.
	/// </summary>
	public List<string> unlocks = new List<string>();
}
