/*
 * Fields for one award record; unlocks starts as an empty list rather than null.
 */
using System.Collections.Generic;

public class AwardsBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public int money;
	public int gold;
	public int tickets;
	public List<string> unlocks = new List<string>();
}
