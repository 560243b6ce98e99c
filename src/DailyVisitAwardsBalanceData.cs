/*
 * Stores one daily visit reward copied from DailyVisitAwardsBalanceDataDeserialize, with
 * properties that only the constructor sets.
 */
using System.Collections.Generic;

public class DailyVisitAwardsBalanceData
{
	public DailyVisitAwardsBalanceData(DailyVisitAwardsBalanceDataDeserialize dailyVisitAwardData)
	{
		dayNumber = dailyVisitAwardData.dayNumber;
		gold = dailyVisitAwardData.gold;
		money = dailyVisitAwardData.money;
		tickets = dailyVisitAwardData.tickets;
		// Assigns the source's list reference, so both objects see the same unlocks entries.
		unlocks = dailyVisitAwardData.unlocks;
		isAnniversary = dailyVisitAwardData.isAnniversary;
	}

	public int dayNumber { get; private set; }
	public int gold { get; private set; }
	public int money { get; private set; }
	public int tickets { get; private set; }
	public List<string> unlocks { get; private set; }
	public bool isAnniversary { get; private set; }
}
