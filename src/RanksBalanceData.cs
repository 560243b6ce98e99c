/// <summary>
/// Read-only rank record. The constructor copies the bonus amounts, icon, exp, name, lvl, winner
/// bonuses and battleMoneyMultiplier from RanksBalanceDataDeserialize.
/// </summary>
public class RanksBalanceData
{
	public RanksBalanceData(RanksBalanceDataDeserialize ranks)
	{
		bonusTickets = ranks.bonusTickets;
		bonusReal = ranks.bonusReal;
		bonusMoney = ranks.bonusMoney;
		icon = ranks.icon;
		exp = ranks.exp;
		name = ranks.name;
		lvl = ranks.lvl;
		winnerBonusExp = ranks.winnerBonusExp;
		winnerBonusMoney = ranks.winnerBonusMoney;
		// The multiplier is stored as given and not applied here, so a source value of 1.5 stays
		// 1.5.
		battleMoneyMultiplier = ranks.battleMoneyMultiplier;
	}
	public int bonusTickets { get; private set; }
	public int bonusReal { get; private set; }
	public int bonusMoney { get; private set; }
	public string icon { get; private set; }
	public int exp { get; private set; }
	public string name { get; private set; }
	public int lvl { get; private set; }
	public int winnerBonusExp { get; private set; }
	public int winnerBonusMoney { get; private set; }
	public float battleMoneyMultiplier { get; private set; }
}
