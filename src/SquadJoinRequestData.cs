/// <summary>
/// Five public fields, three strings and two integers, with no behavior.
/// </summary>
public class SquadJoinRequestData
{
	public string accountId;
	public string name;
	public string avatar;
	public int level;
	public int elo;
}
