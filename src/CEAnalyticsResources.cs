/// <summary>
/// Custom event describing a GameAnalytics resource flow: flow direction, item, amount and
/// currency.
/// </summary>
public class CEAnalyticsResources : CustomEvent
{
	public GameAnalyticsSDK.GAResourceFlowType flowType;
	public AnalyticsItemType itemType;
	public string itemId;
	public int amount;
	public AnalyticsResoucesCurrency resourceCurrency;
}
