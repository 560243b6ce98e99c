/*
 * Counts the local player's achievement events during a battle and sends them as CEAchievements
 * events when the battle is awarded. Hits from the player model add headshot and kill counters,
 * the death event sets a flag, and the award event adds battle-wide counters from AwardBattleData
 * before flushing. The counters live in one dictionary keyed by event type. Joining a room clears
 * it together with the death flag, and so does each flush. Subscriptions are made in the
 * constructor and removed by Dispose.
 */
using System;
using System.Collections.Generic;

public class BattleAchievementsEntity : IDisposable
{
    private IBattleModel _battleModel;

    private IPlayerBattleModel _playerModel;

    private IWeaponModel _weaponModel;

    private IPlayerEntity _playerEntity;

    private Dictionary<AchievementEventType, int> _achievementsStatisticsDictionary = new Dictionary<AchievementEventType, int>();

    private int _sendAnalitycsTimeStep;

    private bool _isDeathFlag;

    public BattleAchievementsEntity(IBattleModel battleModel, IPlayerBattleModel playerModel, IPlayerEntity playerEntity)
    {
        _battleModel = battleModel;
        _playerModel = playerModel;
        // The weapon model is read once here, so kill counters use whichever weapon model the
        // player model held at construction.
        _weaponModel = _playerModel.WeaponModel;
        _playerEntity = playerEntity;

        // Handlers are live from construction on, and Dispose must be called to detach them.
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

    private void OnPlayerHit(HitData hitData)
    {
        // A headshot raises both SHARPSHOOTER and HEADSHOT by one. A headshot that kills also
        // raises HEADKILL, and the kill block below still runs for it.
        if (hitData.isHeadShot)
        {
            AddAchievementValue(AchievementEventType.SHARPSHOOTER);
            AddAchievementValue(AchievementEventType.HEADSHOT);
            if (hitData.isTargetDead)
            {
                AddAchievementValue(AchievementEventType.HEADKILL);
            }
        }

        if (hitData.isTargetDead)
        {
            AddAchievementValue(AchievementEventType.KILLER);

            // Only automatic and sniper shoot types have a counter; any other shoot type adds
            // nothing here.
            switch (_weaponModel.GetShootType())
            {
                case WeaponShootType.Automatic:
                    AddAchievementValue(AchievementEventType.RIFLEKILL);
                    break;
                case WeaponShootType.SniperRifle:
                    AddAchievementValue(AchievementEventType.SNIPERKILL);
                    break;
            }

            // Each listed weapon maps to its own kill counter. Weapon types not listed add no
            // weapon-specific count, though KILLER was already raised.
            switch (_weaponModel.GetWeaponType())
            {
                case WeaponType.weapon_m16:
                    AddAchievementValue(AchievementEventType.M16KILL);
                    break;
                case WeaponType.weapon_ak:
                    AddAchievementValue(AchievementEventType.AKKILL);
                    break;
                case WeaponType.weapon_arx160:
                    AddAchievementValue(AchievementEventType.ARXKILL);
                    break;
                case WeaponType.weapon_aug:
                    AddAchievementValue(AchievementEventType.AUGKILL);
                    break;
                case WeaponType.weapon_famas:
                    AddAchievementValue(AchievementEventType.FAMASKILL);
                    break;
                case WeaponType.weapon_L115:
                    AddAchievementValue(AchievementEventType.L115KILL);
                    break;
                case WeaponType.weapon_L85:
                    AddAchievementValue(AchievementEventType.L85KILL);
                    break;
                case WeaponType.weapon_orsis:
                    AddAchievementValue(AchievementEventType.ORSISKILL);
                    break;
                case WeaponType.weapon_scar:
                    AddAchievementValue(AchievementEventType.SCARKILL);
                    break;
                case WeaponType.weapon_ssg08:
                    AddAchievementValue(AchievementEventType.SSGKILL);
                    break;
                case WeaponType.weapon_steyr:
                    AddAchievementValue(AchievementEventType.STEYRKILL);
                    break;
                case WeaponType.weapon_sv98:
                    AddAchievementValue(AchievementEventType.SV98KILL);
                    break;
                case WeaponType.weapon_svd:
                    AddAchievementValue(AchievementEventType.SVDKILL);
                    break;
                case WeaponType.weapon_vintorez:
                    AddAchievementValue(AchievementEventType.VINTOREZKILL);
                    break;
                case WeaponType.weapon_akalpha:
                    AddAchievementValue(AchievementEventType.AKALPHAKILL);
                    break;
                case WeaponType.weapon_dxl3:
                    AddAchievementValue(AchievementEventType.DXL3KILL);
                    break;
                case WeaponType.weapon_hk416:
                    AddAchievementValue(AchievementEventType.HK416KILL);
                    break;
                case WeaponType.weapon_sr25:
                    AddAchievementValue(AchievementEventType.SR25KILL);
                    break;
            }
        }
    }

    private void OnJoinBattleRoom(JoinRoomData room)
    {
        // Drops any counts and death flag present before joining, so the new battle starts from
        // zero.
        ClearAchievementsStatistics();
    }

    private void OnDieMe(HitData hitData)
    {
        // Any death before the award blocks DRYWIN and NODEATHS.
        _isDeathFlag = true;
    }

    private void OnGameOverStatistic(List<gameOverBroadcastEvent> dataEndGame)
    {
        gameOverBroadcastEvent item = dataEndGame.Find((gameOverBroadcastEvent data) => data.id == _playerModel.GetId());
    }

    private void OnAwardBattle(AwardBattleData data)
    {
        // Example: a win with no deaths and zero misses adds one each to BATTLES, WINS, DRYWIN,
        // HAWKEYE and NODEATHS, before the value-based counters below.
        AddAchievementValue(AchievementEventType.BATTLES);

        if (data.win)
        {
            AddAchievementValue(AchievementEventType.WINS);

            if (!_isDeathFlag)
            {
                AddAchievementValue(AchievementEventType.DRYWIN);
            }

            if (data.misses == 0)
            {
                AddAchievementValue(AchievementEventType.HAWKEYE);
            }
        }

        if (!_isDeathFlag)
        {
            AddAchievementValue(AchievementEventType.NODEATHS);
        }

        // These counters are added even when the value is zero, so their entries still exist and
        // are sent with Count 0.
        AddAchievementValue(AchievementEventType.WEALTHY, data.resource_money);
        AddAchievementValue(AchievementEventType.OUTRAGE, data.ticketsUsed);

        // Series counters need a run longer than one: a maxSeries of 1 adds nothing, and a
        // maxSeries of 4 adds 4.
        if (data.maxSeries > 1)
        {
            AddAchievementValue(AchievementEventType.SERIES, data.maxSeries);
        }

        AddAchievementValue(AchievementEventType.THIEF, data.stolenKills);
        AddAchievementValue(AchievementEventType.REVENGE, data.revenges);

        if (data.maxHeadSeries > 1)
        {
            AddAchievementValue(AchievementEventType.INFALLIBLE, data.maxHeadSeries);
        }

        AddAchievementValue(AchievementEventType.CHASTISER, data.chastiser);

        // Equal counts qualify, including a battle with zero shots and zero headshots.
        if (data.shots == data.headShots)
        {
            AddAchievementValue(AchievementEventType.FATAL);
        }

        if (data.firstBlood)
        {
            AddAchievementValue(AchievementEventType.FIRSTBLOOD);
        }

        // The flush must come before the clear; in the reverse order nothing would be sent.
        ApplyAchievmeentsStistics();
        ClearAchievementsStatistics();
    }

    private void AddAchievementValue(AchievementEventType eventType, int count = 1)
    {
        // The first report inserts count as the starting value and later reports add to it, so two
        // HEADSHOT hits give 2.
        if (!_achievementsStatisticsDictionary.ContainsKey(eventType))
        {
            _achievementsStatisticsDictionary.Add(eventType, count);
        }
        else
        {
            _achievementsStatisticsDictionary[eventType] += count;
        }
    }

    private void ApplyAchievmeentsStistics()
    {
        if (_achievementsStatisticsDictionary.Count == 0)
        {
            return;
        }

        // Sends one CEAchievements event per counter, carrying the battle total rather than each
        // increment.
        foreach (var i in _achievementsStatisticsDictionary)
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = i.Key,
                Count = i.Value
            });
        }
    }

    private void ClearAchievementsStatistics()
    {
        _achievementsStatisticsDictionary.Clear();
        // The death flag is reset along with the counts so it does not carry into the next
        // battle's award.
        _isDeathFlag = false;
    }
}
