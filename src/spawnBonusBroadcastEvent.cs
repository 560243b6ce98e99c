/*
 * Two bonus broadcast events expose private-setter properties. The spawn event receives its two
 * ints directly, while the hit event parses its two ints from a JSON string with Newtonsoft.Json
 * into a private nested record.
 */
using UnityEngine;

public class spawnBonusBroadcastEvent
{

	public int pid  { get; private set; }
	public int bid { get; private set; }

	public spawnBonusBroadcastEvent(int pid, int bid)
	{
		this.pid = pid;
		this.bid = bid;
	}
}

public class hitBonusBroadcastEvent
{
	public int uid  { get; private set; }
	public int bid  { get; private set; }

	private class hitBonusBroadcastDeserialize
	{
		public int uid;
		public int bid;
	}

	public hitBonusBroadcastEvent(string jsonData)
	{
		// Fields missing from the JSON keep their default of 0.
		hitBonusBroadcastDeserialize data = Newtonsoft.Json.JsonConvert.DeserializeObject<hitBonusBroadcastDeserialize>(jsonData);
		this.uid = data.uid;
		this.bid = data.bid;
	}

}
