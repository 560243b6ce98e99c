/*
 * Fields for one outfit record; upgrades defaults to an empty list.
 */
using System.Collections.Generic;

public class OutfitsBalanceDataDeserialize
{
	public string id;
	public string type;
	public string item;
	public List<string> upgrades = new List<string>();
	public string camouflage;
}
