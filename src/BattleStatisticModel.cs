/*
 * Keeps a per-player scoreboard for the current battle and notifies listeners on every change.
 * UpdateStatistics rebuilds the list from room player data with zero scores. Server statistic
 * responses, hit, game-over and revive broadcasts then adjust kills, deaths, points and hp of
 * entries matched by id. Every mutating call ends in UpdateStatistic, which re-sorts by points
 * descending and raises ActionUpdateStatistics with an update type. The resulting list order is
 * the ranking that GetPlace reads.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class BattleStatisticModel : IBattleStatisticModel
{
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event Action<List<PlayerStatisticData>, BattleStatisticUpdateType> ActionUpdateStatistics = (a, b) => { };

    private List<PlayerStatisticData> _playersStatisticList;

    public BattleStatisticModel()
    {
        _playersStatisticList = new List<PlayerStatisticData>();
    }

    public void ForceUpdateStatistics()
    {
        UpdateStatistic(BattleStatisticUpdateType.UPDATE);
    }

    public void UpdateStatistics(List<PlayersData> playersDataList)
    {
        // Clearing first makes a repeated call replace the scoreboard instead of appending
        // duplicates.
        _playersStatisticList.Clear();
        AddPlayersDataStatistic(playersDataList);
        UpdateStatistic(BattleStatisticUpdateType.INIT);
    }

    public void UpdateResponeStatistics(List<ResponseStatisticData> statisticsDataList)
    {
        foreach (var player in _playersStatisticList)
        {
            // Players missing from the response keep their current values.
            var stat = statisticsDataList.Find(x => x.playerId == player.id);
            if (stat != null)
            {
                player.death = stat.deaths;
                player.kill = stat.kills;
                player.points = stat.rankPoints;
            }
        }
        UpdateStatistic(BattleStatisticUpdateType.UPDATE);
    }

    /// <summary>
    /// For each hit, the shooter (sid) gains the hit's points and, when hp is 0 or less, a kill.
    /// The target (tid) takes the reported hp and, at 0 or less, a death. Example: sid 5, tid 7,
    /// points 10, hp 0 gives player 5 +10 points and +1 kill, and player 7 hp 0 and +1 death.
    /// </summary>
    public void UpdateStatisticWithHits(List<hitEnemyBroadcast> hitsDataList)
    {
        foreach (var hit in hitsDataList)
        {
            foreach (var player in _playersStatisticList)
            {
                if (hit.sid == player.id)
                {
                    player.points += hit.points;
                    if (hit.hp <= 0)
                    {
                        player.kill += 1;
                    }
                }
                if (hit.tid == player.id)
                {
                    player.hp = hit.hp;
                    if (hit.hp <= 0)
                    {
                        player.death += 1;
                    }
                }
            }
        }
        UpdateStatistic(BattleStatisticUpdateType.HIT);
    }

    /// <summary>
    /// Overwrites kills, points and deaths with the final server values rather than adding to them.
    /// </summary>
    public void UpdateStatisticsWithGameOver(List<gameOverBroadcastEvent> gameOverDataList)
    {
        foreach (var gameOver in gameOverDataList)
        {
            foreach (var player in _playersStatisticList)
            {
                if (gameOver.id == player.id)
                {
                    player.kill = gameOver.kills;
                    player.points = gameOver.points;
                    player.death = gameOver.deaths;
                }
            }
        }
        UpdateStatistic(BattleStatisticUpdateType.GAME_OVER);
    }

    public void ClearPlayersStatistics()
    {
        foreach (var player in _playersStatisticList)
        {
            player.death = 0;
            player.kill = 0;
            player.points = 0;
            // Resets hp to 1, the same value a revive sets.
            player.hp = 1;
        }
        UpdateStatistic(BattleStatisticUpdateType.UPDATE);
    }

    public void UpdateStatisticWithRespawn(List<reviveBroadcastEvent> reviveDataList)
    {
        foreach (var respawn in reviveDataList)
        {
            foreach (var player in _playersStatisticList)
            {
                if (respawn.id == player.id)
                {
                    player.hp = 1;
                }
            }
        }
        UpdateStatistic(BattleStatisticUpdateType.UPDATE);
    }

    public int GetPlace(int playerId)
    {
        // Relies on the list being sorted by UpdateStatistic. An unknown id gives FindIndex -1, so
        // place 0. Example: the third entry returns 3.
        int place = _playersStatisticList.FindIndex(p => p.id == playerId) + 1;
        return place;
    }

    public int GetPlace(List<int> membersId, int playerId)
    {
        // Returns -1 for a null or empty member list, and 0 when playerId is not among the
        // members.
        int place = -1;

        if (membersId != null && membersId.Count > 0)
        {
            // Ranks the listed members among themselves by points. OrderByDescending is stable, so
            // ties keep the current list order.
            place = _playersStatisticList
                .FindAll(pStat => membersId.Contains(pStat.id))
                .OrderByDescending(pStat => pStat.points).ToList()
                .FindIndex(pStat => pStat.id == playerId) + 1;
        }

        return place;
    }

    public int GetKills(int playerId)
    {
        // Returns -1 for an unknown player, after logging an error.
        int count = -1;
        var playerStatisticData = _playersStatisticList.Find(player => player.id == playerId);
        if (playerStatisticData == null)
        {
            Debug.LogErrorFormat("GetKills. Error: playerStatisticData == null. playerId: {0}", playerId);
            return -1;
        }
        count = playerStatisticData.kill;
        return count;
    }
    public int GetDeaths(int playerId)
    {
        int count = -1;
        var playerStatisticData = _playersStatisticList.Find(player => player.id == playerId);
        if (playerStatisticData == null)
        {
            Debug.LogErrorFormat("GetDeaths. Error: playerStatisticData == null. playerId: {0}", playerId);
            return -1;
        }
        count = playerStatisticData.death;
        return count;
    }

    public int GetAllPoints()
    {
        int allPoints = 0;
        foreach (var player in _playersStatisticList)
        {
            allPoints += player.points;
        }
        return allPoints;
    }

    public int GetTeamPoints(List<int> members)
    {
        int teamPoints = 0;
        // A null or empty list gives 0. Ids not on the scoreboard add nothing, and an id listed
        // twice is counted twice.
        if (members == null || (members != null && members.Count == 0))
        {
            return 0;
        }
        foreach (var member in members)
        {
            foreach (var player in _playersStatisticList)
            {
                if (player.id == member)
                {
                    teamPoints += player.points;
                }
            }
        }
        return teamPoints;
    }

    public List<PlayerStatisticData> GetMembersDataList(List<int> members)
    {
        // Returns null, not an empty list, for null or empty input. The result follows the order
        // of members and holds the scoreboard's own entries, so changes made through them show in
        // the scoreboard.
        if (members == null || (members != null && members.Count == 0))
        {
            return null;
        }
        List<PlayerStatisticData> resultList = new List<PlayerStatisticData>();
        foreach (var member in members)
        {
            foreach (var player in _playersStatisticList)
            {
                if (player.id == member)
                {
                    resultList.Add(player);
                }
            }
        }
        return resultList;
    }

    private void UpdateStatistic(BattleStatisticUpdateType updateType)
    {
        // Replaces the list with a new sorted instance on each call, and listeners receive that
        // instance.
        _playersStatisticList =
           _playersStatisticList.OrderByDescending(p => p.points).ToList();

        ActionUpdateStatistics(_playersStatisticList, updateType);
    }

    private void AddPlayersDataStatistic(List<PlayersData> playersDataList)
    {
        foreach (var playerData in playersDataList)
        {
            // Points, kills and deaths start at zero, while hp comes from the room data.
            var dataStatistic = new PlayerStatisticData()
            {
                id = playerData.id,
                hp = playerData.hp,
                name = playerData.name,
                weapon = playerData.weaponId,
                squad = playerData.squad,
                points = 0,
                kill = 0,
                death = 0
            };
            _playersStatisticList.Add(dataStatistic);
        }
    }
}
