/// <summary>
/// Read-only tournament entry: the rank level at which it opens.
/// </summary>
public class TournamentsBalanceData
{
	public TournamentsBalanceData(TournamentsBalanceDataDeserialize tournamentData)
	{
		id = tournamentData.id;
		unlockLevel = tournamentData.unlockLevel;
	}

	public string id { get; private set; }
	public int unlockLevel { get; private set; }
}
