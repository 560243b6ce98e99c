/// <summary>
/// Daily win bonus: how many wins, from which rank level, and the money and rank multipliers.
/// </summary>
public class Rewards
{
	public int dailyBonusWinsCount;
	public int dailyBonusWinMinLevel;
	public float dailyBonusWinMoneyMultiplier;
	public float dailyBonusWinRankMultiplier;
}
