/// <summary>
/// Custom event carrying a purchase for analytics: cart type, item, amount and currency.
/// </summary>
public class CEAnalyticsBusiness : CustomEvent
{
	public string cartType;
	public AnalyticsBusinesItemType itemType;
	public string itemId;
	public int amount;
	public string currency;
}
