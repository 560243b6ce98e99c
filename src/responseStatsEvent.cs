/// <summary>
/// Stats reply carrying one id's kills, deaths and points.
/// </summary>
public class responseStatsEvent
{
    public int deaths;
    public int id;
    public int kills;
    public int points;
}
