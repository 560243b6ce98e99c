/// <summary>
/// Groups the settings objects by section; the empty constructor leaves all nine properties null
/// until they are assigned.
/// </summary>
public class SettingsBalanceData
{
	public SettingsBalanceData()
	{
	}

	public Player player { get; set; }
	public Lobby lobby { get; set; }
	public Battle battle { get; set; }
	public Squad squad { get; set; }
	public TicketsItems tickets { get; set; }
	public AdvertisementData advertisement { get; set; }
	public RankedMatch rankedMatch { get; set; }
	public Vip vip { get; set; }
	public Rewards rewards { get; set; }
}
