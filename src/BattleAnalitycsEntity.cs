/*
 * Turns battle and local-player events into analytics events sent through CustomEventDelegate.
 * Battle-model events cover room join, round start, game over, award and the countdown tick.
 * Player-model events cover creation, death, respawn, ability use and first death. Mode events use
 * Modes_Collective for squad matches and Modes_Single otherwise, with the active scene name as the
 * parameter key. Several events fire only for early battles, gated by the player entity's battle
 * count. Subscriptions are made in the constructor and removed by Dispose.
 */
using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class BattleAnalitycsEntity : IDisposable
{
    private IBattleModel _battleModel;

    private IPlayerBattleModel _playerModel;

    private IPlayerEntity _playerEntity;

    /// <summary>
    /// Tracks progress through the two countdown markers in OnTickTimeLeftTimer: 0 before either, 1
    /// after the first, 2 after both. Nothing in this class resets it.
    /// </summary>
    private int _sendAnalitycsTimeStep;

    public BattleAnalitycsEntity(IBattleModel battleModel, IPlayerBattleModel playerModel, IPlayerEntity playerEntity)
    {
        _battleModel = battleModel;
        _playerModel = playerModel;
        _playerEntity = playerEntity;

        RegisterActions();
    }

    private void RegisterActions()
    {
        _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        _battleModel.ActionStartNewRound += OnStartNewRound;
        _battleModel.ActionGameOverStatistic += OnGameOverStatistic;
        _battleModel.ActionAwardBattle += OnAwardBattle;
        _battleModel.ActionTickTimeLeftTimer += OnTickTimeLeftTimer;

        _playerModel.ActionCreated += OnCreatedMe;
        _playerModel.ActionDie += OnDieMe;
        _playerModel.ActionRespawn += OnRespawnMe;

        _playerModel.ActionUseAbility += OnPlayerUseAbility;

        _playerModel.ActionFirstDie += OnFirstDie;
    }

    private void UnregisterActions()
    {
        _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
        _battleModel.ActionStartNewRound -= OnStartNewRound;
        _battleModel.ActionGameOverStatistic -= OnGameOverStatistic;
        _battleModel.ActionAwardBattle -= OnAwardBattle;
        _battleModel.ActionTickTimeLeftTimer -= OnTickTimeLeftTimer;

        if (_playerModel != null)
        {
            _playerModel.ActionCreated -= OnCreatedMe;
            _playerModel.ActionDie -= OnDieMe;
            _playerModel.ActionRespawn -= OnRespawnMe;

            _playerModel.ActionUseAbility -= OnPlayerUseAbility;

            _playerModel.ActionFirstDie -= OnFirstDie;
        }
    }

    public void Dispose()
    {
        UnregisterActions();
    }

    private void OnJoinBattleRoom(JoinRoomData room)
    {
        // Sent only while the battle count is zero.
        if (_playerEntity.GetBattlesCount() == 0)
        {
            // Tutorial_v4 events carry no value, only a marker key with a null value.
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"16_01FirstLocationLoaded", null}
                }
            });
        }
    }

    private void OnStartNewRound()
    {
        // Each round start reports one NewRound against the current scene, under the mode event
        // for this battle.
        var eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH ? AnalyticsEventName.Modes_Collective : AnalyticsEventName.Modes_Single;
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = eventName,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>
            {
                {SceneManager.GetActiveScene().name, "NewRound"}
            },
            EventValue = 1
        });
    }

    private void OnCreatedMe(PlayersData playerData)
    {
        var eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH ? AnalyticsEventName.Modes_Collective : AnalyticsEventName.Modes_Single;
        // Enter is reported each time the player model raises ActionCreated.
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = eventName,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>
            {
                {SceneManager.GetActiveScene().name, "Enter"}
            },
            EventValue = 1
        });
    }

    private void OnDieMe(HitData hitData)
    {
        // Lifetime is real time since startup minus the recorded birth time: born at 120.5 s and
        // dying at 150 s gives 29.5 s. It is sent only when IsNoBots is true, while the Killed
        // mode event below is sent on every death.
        var lifeTime = UnityEngine.Time.realtimeSinceStartup - _battleModel.CustomStatistics.timeOfBirth;
        if (_battleModel.IsNoBots())
        {
            SendLifeTimeAnalytics(lifeTime);
        }

        var eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH ? AnalyticsEventName.Modes_Collective : AnalyticsEventName.Modes_Single;
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = eventName,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>
            {
                {SceneManager.GetActiveScene().name, "Killed"}
            },
            EventValue = 1
        });
    }

    private void OnRespawnMe()
    {
        // ReviveWithTimeout is reported only when the battle model says no respawn cooldown is
        // running.
        if (!_battleModel.IsRespawnCooldown())
        {
            var eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH ? AnalyticsEventName.Modes_Collective : AnalyticsEventName.Modes_Single;
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = eventName,
                IsHasEventValue = true,
                Parameters = new Dictionary<string, object>
                {
                    {SceneManager.GetActiveScene().name, "ReviveWithTimeout"}
                },
                EventValue = 1
            });
        }
    }

    private void OnGameOverStatistic(List<gameOverBroadcastEvent> dataEndGame)
    {
        // The local player's entry is found by id; its points feed the first-session track, and
        // then the battle-finish marker is sent.
        gameOverBroadcastEvent playerData = dataEndGame.Find(data => data.id == _playerModel.GetId());

        SendFirstSessionTrackAnalytics(playerData.points);
        SendFirstElevenFinalBattleStatistic();
    }

    private void OnAwardBattle(AwardBattleData data)
    {
        // The progression label is Battle plus the current battle count, e.g. Battle3. Its value
        // is the cached total points plus this session's points, e.g. 1200 + 85 = 1285.
        CustomEventDelegate.OnEvent(new CEAnalyticsProgression()
        {
            progressionStatus = GAProgressionStatus.Complete,
            progression01 = $"Battle{_playerEntity.GetBattlesCount()}",
            progression02 = null,
            progression03 = null,
            value = _playerEntity.GetCachedPlayerProgress().allPoints + _battleModel.CustomStatistics.battleSessionPoints,
        });
    }

    private void OnTickTimeLeftTimer(int secondsLeft)
    {
        // Only the zero-count battle reports these markers, and the step counter makes each fire
        // at most once per instance.
        if (_playerEntity.GetBattlesCount() == 0)
        {
            // Because of the else-if, one tick sends at most one marker. Ticks 61, 60, 45, 30 send
            // the first at 60 and the second at 30. If the first tick seen is 25, the first marker
            // goes then and the second on the next tick.
            if (secondsLeft <= 60 && _sendAnalitycsTimeStep == 0)
            {
                _sendAnalitycsTimeStep++;
                CustomEventDelegate.OnEvent(new CEAnalytics()
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        {"16_02Battle30Seconds", null}
                    }
                });
            }
            else if (secondsLeft <= 30 && _sendAnalitycsTimeStep == 1)
            {
                _sendAnalitycsTimeStep++;
                CustomEventDelegate.OnEvent(new CEAnalytics()
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        {"16_03Battle30Seconds", null}
                    }
                });
            }
        }
    }

    private void SendLifeTimeAnalytics(float timeLife)
    {
        // EventValue carries the lifetime in seconds, and the spawn id goes in the parameters.
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.SpawnLive_v1,
            IsHasEventValue = true,
            EventValue = timeLife,
            Parameters = new Dictionary<string, object>
            {
                {string.Empty, _playerModel.GetSpawnId()}
            }
        });
    }

    private void SendFirstSessionTrackAnalytics(int rankPoints)
    {
        int battlesCount = _playerEntity.GetBattlesCount();
        var analyticsPoints = GetAnalyticsPointsName(rankPoints);

        // Only battle counts 1 to 6 are tracked. The key is Battle plus the count, the value is
        // the points band, and EventValue is the raw points; e.g. 250 points in battle 2 gives
        // Battle2 with Points_200_300 and EventValue 250.
        if (battlesCount >= 1 && battlesCount <= 6)
        {
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.FirstSessionTrack_v1,
                IsHasEventValue = true,
                Parameters = new Dictionary<string, object>
                {
                    {$"Battle{battlesCount}", analyticsPoints}
                },
                EventValue = rankPoints
            });
        }
    }

    private void SendFirstElevenFinalBattleStatistic()
    {
        int battlesCount = _playerEntity.GetBattlesCount();

        // Counts 1, 2 and 3 each have their own marker, while 4 to 7 share one format with the
        // count in the key. Counts above 7 or below 1 send nothing.
        if (battlesCount == 1)
        {
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"16_1FirstBattleFinish", null}
                }
            });
        }

        if (battlesCount == 2)
        {
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"20_1SecondBattleFinish", null}
                }
            });
        }

        if (battlesCount == 3)
        {
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"22_1ThirdBattleFinish", null}
                }
            });
        }

        // For a count of 5 the key is 23_5BattleFinish.
        if (battlesCount >= 4 && battlesCount <= 7)
        {
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {$"23_{battlesCount}BattleFinish", null}
                }
            });
        }
    }

    private void OnPlayerUseAbility(AbilityType abilityType, AbilityResourceType abilityResourceType)
    {
        // Uses with no resource type are not reported. Other uses send the ability and resource
        // names as key and value.
        if (abilityResourceType == AbilityResourceType.None)
        {
            return;
        }

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.AbilityUsage_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>
            {
                {$"{abilityType}", $"{abilityResourceType}"}
            },
            EventValue = 1
        });
    }

    private AnalyticsPointsName GetAnalyticsPointsName(int rankPoints)
    {
        // Bands are half-open [low, high): 99 stays in Points_0_100, 100 moves to Points_100_200,
        // 1299 is Points_1100_1300 and 1300 is Points_1300_1500. Anything below 100, negatives
        // included, keeps this default.
        var analyticsName = AnalyticsPointsName.Points_0_100;

        if (rankPoints >= 100 && rankPoints < 200)
            analyticsName = AnalyticsPointsName.Points_100_200;
        else if (rankPoints >= 200 && rankPoints < 300)
            analyticsName = AnalyticsPointsName.Points_200_300;
        else if (rankPoints >= 300 && rankPoints < 500)
            analyticsName = AnalyticsPointsName.Points_300_500;
        else if (rankPoints >= 500 && rankPoints < 700)
            analyticsName = AnalyticsPointsName.Points_500_700;
        else if (rankPoints >= 700 && rankPoints < 900)
            analyticsName = AnalyticsPointsName.Points_700_900;
        else if (rankPoints >= 900 && rankPoints < 1100)
            analyticsName = AnalyticsPointsName.Points_900_1100;
        else if (rankPoints >= 1100 && rankPoints < 1300)
            analyticsName = AnalyticsPointsName.Points_1100_1300;
        else if (rankPoints >= 1300 && rankPoints < 1500)
            analyticsName = AnalyticsPointsName.Points_1300_1500;
        else if (rankPoints >= 1500 && rankPoints < 1700)
            analyticsName = AnalyticsPointsName.Points_1500_1700;
        else if (rankPoints >= 1700 && rankPoints < 1900)
            analyticsName = AnalyticsPointsName.Points_1700_1900;
        else if (rankPoints >= 1900 && rankPoints < 2100)
            analyticsName = AnalyticsPointsName.Points_1900_2100;
        else if (rankPoints >= 2100)
            analyticsName = AnalyticsPointsName.Points_2100_plus;

        return analyticsName;
    }

    private void OnFirstDie()
    {
        // Sent each time ActionFirstDie fires, with no battle-count check here.
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>
            {
                {"16_04FirstDeath", null}
            }
        });
    }
}
