/// <summary>
/// VIP settings: when the offer shows, the daily income and the reward factors. A factor may be
/// sent either as a multiplier (1.25) or as the bare addition (0.25).
/// </summary>
public class Vip
{
	public int visibleAfterFirstBattles;
	public int showWindowAfterFirstBattles;
	public int moneyDaily;
	public int realDaily;
	public int ticketsDaily;
	public float moneyRewardFactorAdd;
	public float pointsRewardFactorAdd;
}
