/*
 * Deserialization target for one in-app purchase entry; it has no mobile store fields, and outfits
 * starts as an empty list.
 */
using System.Collections.Generic;

public class InappsBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public string icon;
	public string store;
	public string storePackId;
	public float storePrice;
	public int salePercent;
	public int real;
	public int realOld;
	public int money;
	public int moneyOld;
	public int ticket;
	public int ticketOld;
	public int popular;
	public int enabled;
	public bool offer;
	public List<string> outfits = new List<string>();
}
