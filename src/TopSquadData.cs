/// <summary>
/// One squad row of a tournament ranking, as the server sends it.
/// </summary>
public class TopSquadData
{
	public string squadId;
	public string squadName;
	public string squadAvatar;
	public int score;
}
