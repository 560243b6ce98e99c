/// <summary>
/// Deserialization target for one rank record, copied field by field into RanksBalanceData.
/// </summary>
public class RanksBalanceDataDeserialize
{
	public int bonusTickets;
	public int bonusReal;
	public int bonusMoney;
	public string icon;
	public int exp;
	public string name;
	public int lvl;
	public int winnerBonusExp;
	public int winnerBonusMoney;
	public float battleMoneyMultiplier;
}
