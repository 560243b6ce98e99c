/// <summary>
/// Kills, deaths and rank points for one player id, set together through the constructor; the
/// fields stay public and writable.
/// </summary>
public class ResponseStatisticData
{
    public int playerId;
    public int kills;
    public int deaths;
    public int rankPoints;

    public ResponseStatisticData(int playerId, int kills, int deaths, int rankPoints)
    {
        this.playerId = playerId;
        this.kills = kills;
        this.deaths = deaths;
        this.rankPoints = rankPoints;
    }
}
