/// <summary>
/// Plain fields for one league record, copied by LeaguesBalanceData.
/// </summary>
public class LeaguesBalanceDataDeserialize
{
	public string id;
	public string name;
	public string description;
	public string icon;
	public string scoring;
	public int minRating;
	public string techMessage;
}
