/// <summary>
/// Read-only league record. The constructor copies the id, texts, icon, scoring, minRating and
/// techMessage from LeaguesBalanceDataDeserialize without any checks.
/// </summary>
public class LeaguesBalanceData
{
	public LeaguesBalanceData(LeaguesBalanceDataDeserialize leagueData)
	{
		id = leagueData.id;
		name = leagueData.name;
		description = leagueData.description;
		icon = leagueData.icon;
		scoring = leagueData.scoring;
		// minRating is copied as given; nothing here orders leagues or compares a rating against
		// it.
		minRating = leagueData.minRating;
		techMessage = leagueData.techMessage;
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public string scoring { get; private set; }
	public int minRating { get; private set; }
	public string techMessage { get; private set; }
}
