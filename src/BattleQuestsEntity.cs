/*
 * Collects per-battle quest progress counters and publishes them when the battle award arrives.
 * The constructor subscribes to battle-model and player-model events. A room join resets the
 * counters and the death flag, and a local player death sets that flag. The award event adds
 * kills, headshots, series, points, money, revenges and wins into a dictionary keyed by quest
 * event type. It then sends each accumulated pair as a CEQuests event through
 * CustomEventDelegate.OnEvent and clears the counters again. Dispose removes the subscriptions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BattleQuestsEntity : IDisposable
{
    /// <summary>
    /// Counts per quest type between resets. AddQuestValue sums into an entry rather than
    /// overwriting it, so a key added twice in one award carries both values.
    /// </summary>
    private Dictionary<QuestEventType, int> _questsStatisticsDictionary = new Dictionary<QuestEventType, int>();

    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;
    private IWeaponModel _weaponModel;
    private IPlayerEntity _playerEntity;
    private IBattle _battleEntity;
    private int _sendAnalitycsTimeStep;
    /// <summary>
    /// Set when the local player dies and cleared by ClearAchievementsStatistics. While it is set,
    /// the award handler skips the win-without-dying quests.
    /// </summary>
    private bool _isDeathFlag;

    public BattleQuestsEntity(IBattleModel battleModel, IPlayerBattleModel playerModel, IPlayerEntity playerEntity, IBattle battleEntity)
    {
        _battleModel = battleModel;
        _playerModel = playerModel;
        _weaponModel = _playerModel.WeaponModel;
        _playerEntity = playerEntity;
        _battleEntity = battleEntity;
        // Subscribes at once, so events are received from construction until Dispose.
        RegisterActions();
    }

    private void RegisterActions()
    {
        _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        _battleModel.ActionGameOverStatistic += OnGameOverStatistic;
        _battleModel.ActionAwardBattle += OnAwardBattle;
        _playerModel.ActionDie += OnDieMe;
        _playerModel.ActionHit += OnPlayerHit;
    }

    private void UnregisterActions()
    {
        _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
        _battleModel.ActionGameOverStatistic -= OnGameOverStatistic;
        _battleModel.ActionAwardBattle -= OnAwardBattle;
        // The player-model handlers are removed only when _playerModel is set. The battle-model
        // handlers are removed unconditionally.
        if (_playerModel != null)
        {
            _playerModel.ActionDie -= OnDieMe;
            _playerModel.ActionHit -= OnPlayerHit;
        }
    }

    public void Dispose()
    {
        UnregisterActions();
    }

    #region Action handler

    private void OnPlayerHit(HitData hitData)
    {
    }

    /// <summary>
    /// Runs once per awarded battle: it adds every counter, then publishes and resets. Example for
    /// a squadmatch win with 4 kills, 2 headshots and no death: BATTLES 1, SQUAD_KILLS 4,
    /// SQUAD_BATTLES_HEADSHOT 2, WINS 1, SQUAD_WINS 1 and SQUAD_BATTLES_WIN_UNLIM 1.
    /// </summary>
    private void OnAwardBattle(AwardBattleData data)
    {
        AddQuestValue(QuestEventType.BATTLES);
        AddQuestValue(QuestEventType.BATTLES_REVENGE, data.revenges);
        AddQuestValue(QuestEventType.BATTLES_REVENGE_DAY, data.revenges);
        AddQuestValue(QuestEventType.BATTLES_MONEY, data.resource_money);
        AddQuestValue(QuestEventType.BATTLES_MONEY_DAY, data.resource_money);

        var location = _battleEntity.GetLastBattleData().location;
        var battleType = _battleEntity.GetBattleModeType();

        // Only automatic and sniper shoot types add weapon-specific daily kills. Any other shoot
        // type adds nothing here.
        switch (_battleModel.PlayerModel.WeaponModel.GetShootType())
        {
            case WeaponShootType.Automatic:
                AddQuestValue(QuestEventType.KILLS_WEAPON_RIFLE_DAY, data.kills);
                break;
            case WeaponShootType.SniperRifle:
                AddQuestValue(QuestEventType.KILLS_WEAPON_SNIPER_DAY, data.kills);
                break;
        }

        // Squad matches feed the SQUAD_ counters, and every other battle type takes the default
        // branch.
        switch (battleType)
        {
            case BattleType.squadmatch:
                AddQuestValue(QuestEventType.SQUAD_BATTLES);
                AddQuestValue(QuestEventType.SQUAD_KILLS, data.kills);
                AddQuestValue(QuestEventType.SQUAD_BATTLE_KILLS, data.kills);
                // An unknown location maps to QuestEventType.NONE, which is still counted with 1
                // and published.
                AddQuestValue(GetSquadBattlesQuestByLocation(location));
                AddQuestValue(QuestEventType.SQUAD_BATTLE_KILLS_SERIE, data.maxSeries);
                AddQuestValue(QuestEventType.SQUAD_BATTLES_HEADSHOT, data.headShots);
                AddQuestValue(QuestEventType.SQUAD_BATTLES_HEADSHOT_DAY, data.headShots);
                AddQuestValue(QuestEventType.SQUAD_BATTLES_HEADSHOT_SERIE, data.maxHeadSeries);
                AddQuestValue(QuestEventType.SQUAD_BATTLES_POINTS, data.resource_points);
                AddQuestValue(QuestEventType.SQUAD_BATTLES_POINTS_DAY, data.resource_points);
                break;
            default:
                AddQuestValue(QuestEventType.KILLS, data.kills);
                AddQuestValue(GetBattlesQuestByLocation(location));
                AddQuestValue(QuestEventType.BATTLE_KILLS, data.kills);
                AddQuestValue(QuestEventType.BATTLE_KILLS_SERIE, data.maxSeries);
                AddQuestValue(QuestEventType.BATTLES_HEADSHOT, data.headShots);
                AddQuestValue(QuestEventType.BATTLES_HEADSHOT_DAY, data.headShots);
                AddQuestValue(QuestEventType.BATTLES_HEADSHOT_SERIE, data.maxHeadSeries);
                AddQuestValue(QuestEventType.BATTLES_POINTS, data.resource_points);
                AddQuestValue(QuestEventType.BATTLES_POINTS_DAY, data.resource_points);
                break;
        }

        if (data.win)
        {
            AddQuestValue(QuestEventType.WINS);
            switch (battleType)
            {
                case BattleType.squadmatch:
                    AddQuestValue(QuestEventType.SQUAD_WINS);
                    // The no-death win quest counts only if OnDieMe has not fired since the last
                    // reset.
                    if (!_isDeathFlag)
                        AddQuestValue(QuestEventType.SQUAD_BATTLES_WIN_UNLIM, 1);
                    break;
                default:
                    if (!_isDeathFlag)
                        AddQuestValue(QuestEventType.BATTLES_WIN_UNLIM);
                    break;
            }
        }

        // Publishing comes before clearing so listeners get this battle's counts. Clearing
        // afterwards keeps the next award from sending them again.
        ApplyQuestsStistics();
        ClearAchievementsStatistics();
    }


    private void OnJoinBattleRoom(JoinRoomData room)
    {
        // Resetting on room join keeps counts or a death from an earlier room out of this battle.
        ClearAchievementsStatistics();
    }

    private void OnDieMe(HitData hitData)
    {
        _isDeathFlag = true;
    }

    private void OnGameOverStatistic(List<gameOverBroadcastEvent> dataEndGame)
    {
        var currentValue = dataEndGame.Find(data => data.id == _playerModel.GetId());
    }

    #endregion

    #region Data Handler

    /// <summary>
    /// Adds count to the entry for eventType, creating the entry with that count on first use.
    /// count defaults to 1, and a zero still creates an entry that gets published.
    /// </summary>
    private void AddQuestValue(QuestEventType eventType, int count = 1)
    {
        if (!_questsStatisticsDictionary.ContainsKey(eventType))
        {
            _questsStatisticsDictionary.Add(eventType, count);
        }
        else
        {
            _questsStatisticsDictionary[eventType] += count;
        }
    }

    private void ApplyQuestsStistics()
    {
        // Nothing is published when no counter was added.
        if (_questsStatisticsDictionary.Count == 0)
            return;
        foreach (var pair in _questsStatisticsDictionary)
        {
            var customEventDelegate = new CEQuests()
            {
                QuestEventType = pair.Key,
                Count = pair.Value
            };
            // One event is raised per quest type, carrying the summed count.
            CustomEventDelegate.OnEvent(customEventDelegate);
        }
    }

    private void ClearAchievementsStatistics()
    {
        _questsStatisticsDictionary.Clear();
        // Also resets the death flag, so both the award and a room join begin the next battle with
        // no recorded death.
        _isDeathFlag = false;
    }

    #endregion
    /// <summary>
    /// Matches the location string exactly. Any other value logs an error and returns NONE.
    /// </summary>
    private QuestEventType GetBattlesQuestByLocation(string location)
    {
        switch (location)
        {
            case "military":
                return QuestEventType.BATTLES_MILITARY;
            case "east":
                return QuestEventType.BATTLES_EAST;
            case "port":
                return QuestEventType.BATTLES_PORT;
            case "factory":
                return QuestEventType.BATTLES_FACTORY;
            case "torgo":
                return QuestEventType.BATTLES_TORGO;
        }
        Debug.LogErrorFormat("GetBattlesQuestByLocation. Error: non-existent quest for location : {0}", location);
        return QuestEventType.NONE;
    }

    /// <summary>
    /// Squad counterpart of GetBattlesQuestByLocation, with the same exact matching and NONE
    /// fallback.
    /// </summary>
    private QuestEventType GetSquadBattlesQuestByLocation(string location)
    {
        switch (location)
        {
            case "military":
                return QuestEventType.SQUAD_BATTLES_MILITARY;
            case "east":
                return QuestEventType.SQUAD_BATTLES_EAST;
            case "port":
                return QuestEventType.SQUAD_BATTLES_PORT;
            case "factory":
                return QuestEventType.SQUAD_BATTLES_FACTORY;
            case "torgo":
                return QuestEventType.SQUAD_BATTLES_TORGO;
        }
        Debug.LogErrorFormat("GetSquadBattlesQuestByLocation. Error: non-existent quest for location : {0}", location);
        return QuestEventType.NONE;
    }
}
