using System.Collections.Generic;

/// <summary>
/// Read-only VIP package. It is also a Purchasable: itemId, displayName and realPrice are filled
/// from it just before it is passed to the purchaser, and mobileStorePrice and mobileStoreCurrency
/// are set from the store catalogue; the constructor fills none of them.
/// </summary>
public class VipsBalanceData : Purchasable
{
	public VipsBalanceData(VipsBalanceDataDeserialize vipData)
	{
		id = vipData.id;
		name = vipData.name;
		store = vipData.store;
		storePrice = vipData.storePrice;
		salePercent = vipData.salePercent;
		durationDays = vipData.durationDays;
		isSubscription = vipData.isSubscription;
		enabled = vipData.enabled;
		unlocks = vipData.unlocks;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public string store { get; private set; }
	public float storePrice { get; private set; }
	public int salePercent { get; private set; }
	public int durationDays { get; private set; }
	public bool isSubscription { get; private set; }
	public bool enabled { get; private set; }
	public List<string> unlocks { get; private set; }
	public float mobileStorePrice;
	public string mobileStoreCurrency;
}
