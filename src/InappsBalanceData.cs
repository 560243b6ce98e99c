/*
 * Holds one in-app purchase entry. The constructor copies eighteen fields from
 * InappsBalanceDataDeserialize into properties only the class can set, while two extra public
 * fields are left for other code to fill.
 */
using System.Collections.Generic;

public class InappsBalanceData
{
	public InappsBalanceData(InappsBalanceDataDeserialize inapps)
	{
		id = inapps.id;
		name = inapps.name;
		description = inapps.description;
		icon = inapps.icon;
		store = inapps.store;
		storePackId = inapps.storePackId;
		storePrice = inapps.storePrice;
		salePercent = inapps.salePercent;
		real = inapps.real;
		realOld = inapps.realOld;
		money = inapps.money;
		moneyOld = inapps.moneyOld;
		ticket = inapps.ticket;
		ticketOld = inapps.ticketOld;
		popular = inapps.popular;
		enabled = inapps.enabled;
		offer = inapps.offer;
		// Shares the source's outfits list object rather than copying its entries.
		outfits = inapps.outfits;
	}
	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public string store { get; private set; }
	public string storePackId { get; private set; }
	public float storePrice { get; private set; }
	/// <summary>
	/// The constructor does not set this, so it is 0 until assigned; unlike storePrice, it can be
	/// changed after construction.
	/// </summary>
	public float mobileStorePrice;
	/// <summary>
	/// The constructor does not set this either, so it is null until some code assigns it.
	/// </summary>
	public string mobileStoreCurrency;
	public int salePercent { get; private set; }
	public int real { get; private set; }
	public int realOld { get; private set; }
	public int money { get; private set; }
	public int moneyOld { get; private set; }
	public int ticket { get; private set; }
	public int ticketOld { get; private set; }
	public int popular { get; private set; }
	public int enabled { get; private set; }
	public bool offer { get; private set; }
	public List<string> outfits { get; private set; }
}
