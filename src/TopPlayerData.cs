/// <summary>
/// One player row of a tournament ranking, as the server sends it.
/// </summary>
public class TopPlayerData
{
	public string accountId;
	public string name;
	public string avatar;
	public int level;
	public int skillRating;
	public int score;
	public int placeIndex;
	public string squadName;
	public string squadAvatar;
}
