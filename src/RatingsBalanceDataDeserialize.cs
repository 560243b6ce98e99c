/// <summary>
/// Plain fields for one rating record, copied by RatingsBalanceData.
/// </summary>
public class RatingsBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public int unlockLevel;
	public string firstPlaceAward;
	public string secondPlaceAward;
	public string thirdPlaceAward;
	public string icon;
}
