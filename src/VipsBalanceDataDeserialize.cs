using System.Collections.Generic;

/// <summary>
/// Raw VIP package record as received.
/// </summary>
public class VipsBalanceDataDeserialize
{
	public string id;
	public string name;
	public string store;
	public float storePrice;
	public int salePercent;
	public int durationDays;
	public bool isSubscription;
	public bool enabled;
	public List<string> unlocks;
}
