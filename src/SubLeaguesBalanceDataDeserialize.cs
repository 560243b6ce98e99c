/// <summary>
/// Raw sub-league record as received.
/// </summary>
public class SubLeaguesBalanceDataDeserialize
{
	public string id;
	public string name;
	public int minRating;
	public int stars;
}
