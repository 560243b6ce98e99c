/// <summary>
/// One ticket pack: how many tickets for what real-currency price.
/// </summary>
public class Tickets
{
	public int packAmount;
	public int realPrice;
}
