/// <summary>
/// Public data fields only; level is a string, and the three time values are longs.
/// </summary>
public class RoomsSquad
{
	public string name;
	public string level;
	public int places;
	public long battleTime;
	public long battleEndTimestamp;
	public long liveEndTime;
}
