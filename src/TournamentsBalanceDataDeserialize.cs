/// <summary>
/// Raw tournament record; id is the TournamentId name.
/// </summary>
public class TournamentsBalanceDataDeserialize
{
	public string id;
	public int unlockLevel;
}
