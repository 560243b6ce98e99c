/// <summary>
/// Three integer settings as public fields, each zero until assigned.
/// </summary>
public class RankedMatch
{
	public int energyPrice;
	public int maxPlayers;
	public int minStartLevel;
}
