/// <summary>
/// Public fields for one offer record, set by deserialization and copied one-to-one by the
/// OffersBalanceData constructor.
/// </summary>
public class OffersBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public string icon;
	public string platform;
	public string inapp;
	public int rankLevel;
	public bool mainOffer;
	public int durationSeconds;
	public int countMin;
	public int countMax;
	public int intervalMin;
	public int intervalMax;
	public int cooldownMin;
	public int cooldownMax;
}
