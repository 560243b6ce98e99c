/// <summary>
/// Read-only rating record copied from RatingsBalanceDataDeserialize, including the three place
/// award strings.
/// </summary>
public class RatingsBalanceData
{
	public RatingsBalanceData(RatingsBalanceDataDeserialize ratingsData)
	{
		id = ratingsData.id;
		name = ratingsData.name;
		description = ratingsData.description;
		unlockLevel = ratingsData.unlockLevel;
		// The award fields stay strings and are not looked up here; an award left unset in the
		// source stays null.
		firstPlaceAward = ratingsData.firstPlaceAward;
		secondPlaceAward = ratingsData.secondPlaceAward;
		thirdPlaceAward = ratingsData.thirdPlaceAward;
		icon = ratingsData.icon;
	}
	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public int unlockLevel { get; private set; }
	public string firstPlaceAward { get; private set; }
	public string secondPlaceAward { get; private set; }
	public string thirdPlaceAward { get; private set; }
	public string icon { get; private set; }
}
