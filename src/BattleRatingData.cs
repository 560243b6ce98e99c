/*
 * Battle results used for rating, with accuracy derived from the hit and total shot counts.
 */
using UnityEngine;

public class BattleRatingData
{
    public int kills;
    public int killsSeries;
    public int headshots;
    public int shots;
    public int shotsGoal;
    public int deaths;
    public int points;
    public float battleSessionTime;
    public float downTime;
    public float earnedRankPoints;

    public int accuracy
    {
        get
        {
            // Gives a percent truncated toward zero: 7 hits of 9 shots gives 77.77, stored as 77.
            // Zero shots gives 0 instead of dividing by zero.
            return (int)(((shots > 0 ? (float)shotsGoal / (float)shots : 0f)) * 100);
        }
    }
}
