/// <summary>
/// Read-only sub-league; minRating is the lower bound for it.
/// </summary>
public class SubLeaguesBalanceData
{
	public SubLeaguesBalanceData(SubLeaguesBalanceDataDeserialize subLeagueData)
	{
		id = subLeagueData.id;
		name = subLeagueData.name;
		minRating = subLeagueData.minRating;
		stars = subLeagueData.stars;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public int minRating { get; private set; }
	public int stars { get; private set; }
}
