/// <summary>
/// Daily VIP income the server credited: money, real currency and tickets.
/// </summary>
public class VipDailyIncomeData
{
	public int money;
	public int real;
	public int tickets;
}
