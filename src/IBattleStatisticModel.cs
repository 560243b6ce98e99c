/*
 * Per-player battle statistics by player id, point totals for everyone or for a list of member
 * ids, and an event announcing statistic updates.
 */
using System;
using System.Collections.Generic;

public interface IBattleStatisticModel
{
    event Action<List<PlayerStatisticData>, BattleStatisticUpdateType> ActionUpdateStatistics;

    int GetPlace(int playerId);
    int GetKills(int playerId);
    int GetDeaths(int playerId);
    int GetAllPoints();
    int GetTeamPoints(List<int> members);
    List<PlayerStatisticData> GetMembersDataList(List<int> members);
}
