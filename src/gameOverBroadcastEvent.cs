/// <summary>
/// Final points, kills and deaths for one player id.
/// </summary>
public class gameOverBroadcastEvent
{
    public int id;
    public int points;
    public int kills;
    public int deaths;
}
