/// <summary>
/// Holds one battle's award results as plain public fields: hit, shot and kill counts, the
/// resources granted, VIP extras, and money and points split by source (base, win, first win,
/// camouflage, location). The win count is private; it goes in through SetWinsCount and comes out
/// through GetWunsCount.
/// </summary>
public class AwardBattleData
{
    public int hits;
    public bool win;
    public int shotsGoal;
    public int kills;
    public int resource_energy;
    public int killsHead;
    public int resource_points;
    public int resource_real;
    public int resource_money;
    public int shots;
    public int skillRating;
    public bool isVip;
    public int vipPoints;
    public int vipMoney;
    public int headShots;
    public int stolenKills;
    public int maxSeries;
    public int revenges;
    public int ticketsUsed;
    public int maxHeadSeries;
    public int chastiser;
    public int misses;
    public bool firstBlood;

    public int moneyBase;
    public int moneyWin;
    public int moneyFirstWin;
    public int moneyCamouflage;
    public int moneyLocation;

    public int pointsBase;
    public int pointsWin;
    public int pointsFirstWin;
    public int pointsCamouflage;
    public int pointsLocation;

    /// <summary>
    /// Written only by SetWinsCount and returned unchanged by GetWunsCount; it is 0 until
    /// SetWinsCount is called.
    /// </summary>
    private int winsCount;

    public void SetWinsCount(int count)
    {
        winsCount = count;
    }
    public int GetWunsCount()
    {
        return winsCount;
    }
}
