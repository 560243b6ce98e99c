/*
 * Deserialization target for one daily visit reward; unlocks defaults to an empty list.
 */
using System.Collections.Generic;

public class DailyVisitAwardsBalanceDataDeserialize
{
	public int dayNumber;
	public int gold;
	public int money;
	public int tickets;
	public bool isAnniversary;
	public List<string> unlocks = new List<string>();
}
