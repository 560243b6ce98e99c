/// <summary>
/// Four integer settings, each zero until set through its public setter.
/// </summary>
public class Player
{

	public Player()
	{
	}

	public int maxPlayerNameLength { get; set; }
	public int updateNamePrice { get; set; }

	public int minLevelAchievements { get; set; }

	public int minLevelDailyQuests { get; set; }
}
