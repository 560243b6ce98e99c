/*
 * Holds one award record read-only, taking the id, texts, three currency amounts and the unlocks
 * list from AwardsBalanceDataDeserialize.
 */
using System.Collections.Generic;

public class AwardsBalanceData
{
	public AwardsBalanceData(AwardsBalanceDataDeserialize data)
	{
		id = data.id;
		name = data.name;
		description = data.description;
		money = data.money;
		gold = data.gold;
		tickets = data.tickets;
		// This is the same list object as in the source, not a copy.
		unlocks = data.unlocks;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public int money { get; private set; }
	public int gold { get; private set; }
	public int tickets { get; private set; }
	public List<string> unlocks { get; private set; }
}
