/// <summary>
/// Read-only offer record built from OffersBalanceDataDeserialize. It holds text, platform and
/// inapp strings plus duration, count, interval and cooldown bounds.
/// </summary>
public class OffersBalanceData
{

	public OffersBalanceData(OffersBalanceDataDeserialize item)
	{
		id = item.id;
		name = item.name;
		description = item.description;
		icon = item.icon;
		platform = item.platform;
		// inapp stays a string and is not resolved to an InappsBalanceData here.
		inapp = item.inapp;
		rankLevel = item.rankLevel;
		mainOffer = item.mainOffer;
		durationSeconds = item.durationSeconds;
		// Each min/max pair is copied on its own with no ordering check, so a source with countMin
		// 5 and countMax 2 keeps exactly those values.
		countMin = item.countMin;
		countMax = item.countMax;
		intervalMin = item.intervalMin;
		intervalMax = item.intervalMax;
		cooldownMin = item.cooldownMin;
		cooldownMax = item.cooldownMax;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public string platform { get; private set; }
	public string inapp { get; private set; }
	public int rankLevel { get; private set; }
	public bool mainOffer { get; private set; }
	public int durationSeconds { get; private set; }
	public int countMin { get; private set; }
	public int countMax { get; private set; }
	public int intervalMin { get; private set; }
	public int intervalMax { get; private set; }
	public int cooldownMin { get; private set; }
	public int cooldownMax { get; private set; }
}
