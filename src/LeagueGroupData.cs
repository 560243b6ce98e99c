/// <summary>
/// The league group a player or squad is in for one tournament, as the server sends it; also
/// stored in PlayerPrefs as four strings. endTime is in server seconds.
/// </summary>
public class LeagueGroupData
{
	public string tournamentId;
	public string leagueId;
	public int endTime;
	public string state;
}
