/// <summary>
/// Award ids for the day, week and month tops of players and squads, places 1 to 3, numbered
/// implicitly 0 to 17.
/// </summary>
public enum AwardId
{
    award_day_players_top1,
    award_day_players_top2,
    award_day_players_top3,
    award_week_players_top1,
    award_week_players_top2,
    award_week_players_top3,
    award_month_players_top1,
    award_month_players_top2,
    award_month_players_top3,
    /// <summary>
    /// Squad awards begin here at value 9.
    /// </summary>
    award_day_squads_top1,
    award_day_squads_top2,
    award_day_squads_top3,
    award_week_squads_top1,
    award_week_squads_top2,
    award_week_squads_top3,
    award_month_squads_top1,
    award_month_squads_top2,
    award_month_squads_top3
}
