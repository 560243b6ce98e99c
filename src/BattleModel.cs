/*
 * Keeps the client-side state of one battle: the player models, team membership, timers and
 * per-round custom statistics, all driven by server events. The constructor creates the local
 * player's model and helper entities and subscribes handlers to the network provider, and Dispose
 * unsubscribes them and disposes those parts. Joining a battle room loads balance and settings.
 * Each later players-data update reconciles the model list, starts the time-left countdown and,
 * after a game over, starts the next round. Shot, hit, respawn and game-over broadcasts update the
 * models and statistics and are raised again as C# events for views, and joining the lobby clears
 * the battle state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleModel : IBattleModel, IDisposable
{
    /// <summary>
    /// Every event starts with an empty handler, so raising one needs no null check even when no
    /// view has subscribed.
    /// </summary>
    public event Action<JoinRoomData> ActionJoinBattleRoom = a => { };
    public event Action ActionStartNewRound = () => { };
    public event Action<IPrimitivePlayerModel> ActionSpawnPlayer = a => { };
    public event Action<List<IPrimitivePlayerModel>> ActionRemovePlayers = a => { };
    public event Action<HitData> ActionFirstBlood = a => { };
    public event Action<List<ShotData>> ActionShotBroadcast = a => { };
    public event Action<List<HitData>> ActionHitEnemyBroadcast = a => { };
    public event Action<HitData> ActionKill = a => { };
    public event Action<spawnBonusBroadcastEvent> ActionSpawnBonusBroadcast = a => { };
    public event Action<hitBonusBroadcastEvent> ActionHitBonusBroadcast = a => { };
    public event Action<AwardBattleData> ActionAwardBattle = a => { };
    public event Action<int> ActionGameOver = a => { };
    public event Action<List<gameOverBroadcastEvent>> ActionGameOverStatistic = a => { };
    public event Action<List<voteBroadcastEvent>> ActionVote = a => { };
    public event Action<int> ActionTickTimeLeftTimer = a => { };
    public event Action<int> ActionTickRespawnTimer = a => { };
    public event Action<int> ActionTickVoteTimer = a => { };

    private IStaticData _staticData;
    private IPlayerEntity _playerEntity;
    private PlayerBattleModel _myModel;
    private BattleStatisticModel _battleStatisticModel;
    private INetworkProvider _networkProvider;
    
    private BattleAnalitycsEntity _battleAnalyticsEntity;
    private BattleAchievementsEntity _battleAchievementsEntity;
    private BattleQuestsEntity _battleQuestsEntity;

    /// <summary>
    /// Always holds the local player's model. The others are EnemyModel instances, created from
    /// players-data updates and dropped when the server stops listing them or the round ends.
    /// </summary>
    private List<IPrimitivePlayerModel> _playersModelsList = new List<IPrimitivePlayerModel>();
    /// <summary>
    /// Maps bot ids to the display name chosen for them, so a bot keeps one name for the whole
    /// battle room. It is cleared on each battle-room join.
    /// </summary>
    private Dictionary<int, string> _botNamesDictionary = new Dictionary<int, string>();
    private TeamData _firstTeamData;
    private TeamData _secondTeamData;
    /// <summary>
    /// Whichever of the two teams lists the local id. It stays as it was when neither does, and is
    /// null until some team contains the local player.
    /// </summary>
    private TeamData _myTeamData;

    private RoomsBalanceData _roomBalanceData;
    private BattleMode _battleMode;

    /// <summary>
    /// Local user id taken from the room's player list; -1 until a battle room has been joined.
    /// </summary>
    private int _myId = -1;

    /// <summary>
    /// Read-only view that is refreshed from the mutable statistics below each time the
    /// CustomStatistics property is read.
    /// </summary>
    private CustomStatistics _customStatisticsRO;
    private CustomStatisticsDeserialize _customStatistics;

    /// <summary>
    /// Seconds from battle settings; also the start value of the respawn countdown.
    /// </summary>
    private int _reviveTimeSeconds;
    private int _newRoundVoteTime;
    /// <summary>
    /// Vote time of the last game over. It is subtracted once from the session time when the local
    /// player next appears in players data.
    /// </summary>
    private float _battleSessionVoteTime;

    private bool _isInBattleRoom;
    /// <summary>
    /// Set by a game over and consumed by the next players-data update, which starts the new round.
    /// </summary>
    private bool _isNewRound;
    /// <summary>
    /// While true, shot and hit broadcasts are dropped. The first players-data update after a
    /// battle-room join clears it and also requests the initial statistics.
    /// </summary>
    private bool _isWaitFirstPlayersDataUpdate = true;
    /// <summary>
    /// Default used until a battle room's settings overwrite it.
    /// </summary>
    private float _enemyAssistanceTimeout = 10f;
    private DateTime _lastTimeHide = DateTime.UtcNow;

    private Tween _respawnTimerTween;
    /// <summary>
    /// Last whole second reported by the respawn tween; positive while the local player waits to
    /// respawn.
    /// </summary>
    private int _respawnCooldownTime;
    private Tween _timeLeftTimerTween;
    /// <summary>
    /// Keeps the time-left tween from being restarted on every players-data update.
    /// </summary>
    private bool _timeLeftInit;
    private int _timeLeftSeconds;
    private Tween _voteTimerTween;
    private int _voteTimeSeconds;

    /// <summary>
    /// Shared DOTween id for all three timers, so a single DOTween.Kill on this id stops them
    /// together when the lobby is joined.
    /// </summary>
    private string _timersTweenId = "timers.tween.id";
    
    public BattleModel(IStaticData staticData, IPlayerEntity playerEntity, INetworkProvider networkProvider, IBattle battleEntity)
    {
        _staticData = staticData;
        _playerEntity = playerEntity;
        _networkProvider = networkProvider;
        // The local model is built here and added to the list first, and it survives every reset
        // of the list.
        _myModel = new PlayerBattleModel(staticData, networkProvider, playerEntity, this);
        _battleStatisticModel = new BattleStatisticModel();
        _battleAnalyticsEntity = new BattleAnalitycsEntity(this, _myModel, playerEntity);
        _battleAchievementsEntity = new BattleAchievementsEntity(this, _myModel, playerEntity);
        _battleQuestsEntity = new BattleQuestsEntity(this, _myModel, playerEntity, battleEntity);
        _playersModelsList.Add(_myModel);
        RegisterActions();
    }

    public IPlayerBattleModel PlayerModel
    {
        get { return _myModel; }
    }
    
    public IBattleStatisticModel BattleStatisticModel
    {
        get { return _battleStatisticModel; }
    }

    public CustomStatistics CustomStatistics {
        get {
            // Copies the current mutable statistics into the read-only object on every read, so
            // callers get the latest values through the same instance.
            _customStatisticsRO.SetCustomStatistics(_customStatistics);
            return _customStatisticsRO;
        }
    }

    public void Dispose()
    {
        // Unsubscribing first stops server events from reaching this model while its parts are
        // being disposed.
        UnregisterActions();
        _myModel.Dispose();
        _battleAchievementsEntity.Dispose();
        _battleAnalyticsEntity.Dispose();
        _battleQuestsEntity.Dispose();
    }

    private void RegisterActions()
    {
        // Handlers are attached only when the network controller exists. The same check guards
        // UnregisterActions.
        if(NetController.Instance != null)
        {
            GameEnvironment.Instance.NetProvider.ActionOnJoinLobbyRoom += OnJoinLobbyRoom;
            GameEnvironment.Instance.NetProvider.ActionOnJoinBattleRoom += OnJoinBattleRoom;
            GameEnvironment.Instance.NetProvider.EventsAgregator.PlayersDataEvent.ResponseSuccess += OnUpdatePlayersData;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ResponseStatsEvent.ResponseSuccess += OnResponseInitStatistics;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ReviveBroadcastEvent.ResponseSuccess += OnRespawnEvent;
            GameEnvironment.Instance.NetProvider.EventsAgregator.GameOverBroadcastEvent.ResponseSuccess += OnGameOverEvent;
            GameEnvironment.Instance.NetProvider.EventsAgregator.VoteBroadcastEvent.ResponseSuccess += OnVoteSucces;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ShotBroadcastEvent.ResponseSuccess += OnShotBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.HitEnemyBroadcastEvent.ResponseSuccess += OnHitEnemyBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.SpawnBonusBroadcastEvent.ResponseSuccess += OnSpawnBonusBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.HitBonusBroadcastEvent.ResponseSuccess += OnHitBonusBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess += OnAwardBattle;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ThrowGrenadeBroadcastEvent.ResponseSuccess += OnThrowGrenadeBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ChangePositionBroadcastEvent.ResponseSuccess += OnChangePositionBroadcast;
        }
    }

    private void UnregisterActions()
    {
        if (NetController.Instance != null)
        {
            GameEnvironment.Instance.NetProvider.ActionOnJoinLobbyRoom -= OnJoinLobbyRoom;
            GameEnvironment.Instance.NetProvider.ActionOnJoinBattleRoom -= OnJoinBattleRoom;
            GameEnvironment.Instance.NetProvider.EventsAgregator.PlayersDataEvent.ResponseSuccess -= OnUpdatePlayersData;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ResponseStatsEvent.ResponseSuccess -= OnResponseInitStatistics;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ReviveBroadcastEvent.ResponseSuccess -= OnRespawnEvent;
            GameEnvironment.Instance.NetProvider.EventsAgregator.GameOverBroadcastEvent.ResponseSuccess -= OnGameOverEvent;
            GameEnvironment.Instance.NetProvider.EventsAgregator.VoteBroadcastEvent.ResponseSuccess -= OnVoteSucces;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ShotBroadcastEvent.ResponseSuccess -= OnShotBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.HitEnemyBroadcastEvent.ResponseSuccess -= OnHitEnemyBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.SpawnBonusBroadcastEvent.ResponseSuccess -= OnSpawnBonusBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.HitBonusBroadcastEvent.ResponseSuccess -= OnHitBonusBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess -= OnAwardBattle;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ThrowGrenadeBroadcastEvent.ResponseSuccess -= OnThrowGrenadeBroadcast;
            GameEnvironment.Instance.NetProvider.EventsAgregator.ChangePositionBroadcastEvent.ResponseSuccess -= OnChangePositionBroadcast;
        }
    }
    
    /// <summary>
    /// Called on focus changes. Losing focus records the time. Regaining it subtracts the whole
    /// seconds spent away from the time left, then reconnects if time has run out or the absence
    /// lasted 30 seconds or more. Example: 12 s away with 50 s left gives 38 s and no reconnect,
    /// while 31 s away reconnects regardless of time left.
    /// </summary>
    public void CheckBattleOnFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            _lastTimeHide = DateTime.UtcNow;
        }
        else
        {
            // The cast truncates, so 12.9 seconds away counts as 12.
            int deltaTime = (int) (DateTime.UtcNow - _lastTimeHide).TotalSeconds;
            _timeLeftSeconds -= deltaTime;
            Debug.Log($"CheckEndBattleAfreFocus deltaTime = {deltaTime}; timeLeftSeconds = {_timeLeftSeconds}");
            if (_timeLeftSeconds <= 0 || deltaTime >= 30)
            {
                Debug.Log($"CheckEndBattleAfreFocus need reconect");
                GameEnvironment.Instance.NetProvider.Reconnect(true);
            }
        }
    }

    public TeamData GetMyTeamData()
    {
        return _myTeamData;
    }
    public TeamData GetFirstTeamData()
    {
        return _firstTeamData;
    }
    public TeamData GetSecondTeamData()
    {
        return _secondTeamData;
    }

    public List<IPrimitivePlayerModel> GetPlayersModelsList()
    {
        return _playersModelsList;
    }

    /// <summary>
    /// Returns the first match in list order, or null when nothing matches.
    /// </summary>
    public IPrimitivePlayerModel GetPlayerModel(Predicate<IPrimitivePlayerModel> predicate)
    {
        return _playersModelsList.Find(predicate);
    }
    public IPrimitivePlayerModel GetPlayerModelById(int id)
    {
        return GetPlayerModel(f => f.GetId() == id);
    }
    /// <summary>
    /// Dead players are skipped, so a spawn id maps only to a living player; shot broadcasts rely
    /// on this lookup.
    /// </summary>
    public IPrimitivePlayerModel GetPlayerModelBySpawn(int spawnId)
    {
        return GetPlayerModel(f => f.GetSpawnId() == spawnId && !f.IsDead());
    }
    /// <summary>
    /// Returns 0 with an error log when no balance data is loaded, as is the case before a battle
    /// room is joined and after returning to the lobby.
    /// </summary>
    public int GetMapEnergyPrice()
    {
        if (_roomBalanceData == null)
        {
            Debug.LogErrorFormat("GetMapEnergyPrice. Error: roomBalanceData == null");
            return 0;
        }
        return _roomBalanceData.energyPrice;
    }
    public BattleMode GetBattleMode()
    {
        return _battleMode;
    }
    public int GetReviveTimeSeconds()
    {
        return _reviveTimeSeconds;
    }

    public int GetNewRoundVoteTime()
    {
        return _newRoundVoteTime;
    }

    /// <summary>
    /// Place comes from the statistics model: by player in the free-for-all modes and by team in
    /// squad mode. It stays -1 for any other mode or when the local player's team is unknown.
    /// </summary>
    public int GetMyPlace()
    {
        int place = -1;
        switch (_battleMode)
        {
            case BattleMode.DEATH_MATCH:
            case BattleMode.TERRITORY:
            case BattleMode.RATING_DEATH_MATCH:
                place = _battleStatisticModel.GetPlace(_myId);
                break;
            case BattleMode.SQUAD_MATCH:
                if (_myTeamData != null)
                {
                    place = _battleStatisticModel.GetPlace(_myTeamData.members, _myId);
                }
                else
                {
                    Debug.LogErrorFormat("GetMyPlace. Error: _myTeamData == null! battleMode: {0}", _battleMode);
                }

                break;
        }

        return place;
    }
    public int GetMyKills()
    {
        return _battleStatisticModel.GetKills(_myId);
    }

    public int GetMyDeaths()
    {
        return _battleStatisticModel.GetDeaths(_myId);
    }
    /// <summary>
    /// Treats a negative id as a bot, so true means every model in the list has a non-negative id.
    /// </summary>
    public bool IsNoBots()
    {
        return _playersModelsList.All(player => player.GetId() >= 0);
    }
    /// <summary>
    /// False whenever no team data lists the local player, so in modes without teams nobody counts
    /// as a friend.
    /// </summary>
    public bool IsFriend(int playerId)
    {
        bool result = false;
        if (_myTeamData != null && _myTeamData.members.Contains(playerId))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// True only for enemy models that are currently flagged as assisting, which happens when they
    /// hit the local player.
    /// </summary>
    public bool IsEnemyAssistance(int playerId)
    {
        bool result = false;

        IPrimitivePlayerModel playerModel = GetPlayerModelById(playerId);
        if (playerModel != null && playerModel is IEnemyModel)
        {
            result = ((IEnemyModel) playerModel).IsAssistance();
        }
        return result;
    }

    /// <summary>
    /// The respawn tween counts down to 0, so this turns false once the countdown ends.
    /// </summary>
    public bool IsRespawnCooldown()
    {
        return _respawnCooldownTime > 0;
    }

    /// <summary>
    /// Gives each bot id one localized name per battle room. The integer after the second
    /// underscore in the key picks the first candidate. If another bot already uses that name,
    /// random indexes from 1 to 399 are tried, up to ten candidates in all, and the last candidate
    /// is kept even if it still repeats. Example: key a_b_7 first tries TK_BOT_7_NAME.
    /// </summary>
    public string GetBotName(string botNameKey, int botId)
    {
        string result = string.Empty;
        // The key needs at least three underscore-separated parts with an integer third part,
        // otherwise indexing or parsing throws.
        string[] vars = botNameKey.Split('_');
        int k = int.Parse(vars[2]);

        int max = 400;

        if (_botNamesDictionary.ContainsKey(botId) == false)
        {
            bool isUnique = true;
            int ind = k;
            int count = 10;
            do
            {
                isUnique = true;
                result = $"{Localization.CheckKey($"TK_BOT_{ind}_NAME")}";
                foreach (string botName in _botNamesDictionary.Values)
                {
                    if (botName.Equals(result))
                    {
                        isUnique = false;
                        break;
                    }
                }
                // The next index is drawn before the loop condition is checked, so it is only used
                // if another pass runs.
                ind = UnityEngine.Random.Range(1, max);
                count--;
            } while (!isUnique && count > 0);

            // The name is stored even when it is not unique, so later calls for this bot id return
            // the same name.
            _botNamesDictionary.Add(botId, result);
        }
        else
        {
            result = _botNamesDictionary[botId];
        }

        return result;
    }

    /// <summary>
    /// Returns the share of the target's HP by which the active weapon's scaled damage exceeds the
    /// reported damage: scale times weapon damage, minus damage, floored at 0, then divided by HP.
    /// Example: head scale 2 with protection 0.5 gives 1.5, then 1.5 × 40 − 20 = 40, and 40 / 100
    /// HP = 0.4.
    /// </summary>
    public float GetMobDefenceRatio(IPrimitivePlayerModel targetPlayer, HitBodyType hitBodyType, int damage)
    {
        float result = 0f;
        SettingsBalanceData settings = _staticData.GetSettings();
        WeaponBalanceData currentWeapon = GameEnvironment.Instance.Weapon.GetActiveWeaponBalance();

        float weaponDamage = currentWeapon.damage;
        float scale = 0f;
        switch (hitBodyType)
        {
            case HitBodyType.head:
                // Headshot protection lowers the head scale directly, so protection equal to the
                // head scale makes the result 0.
                scale = settings.battle.headDamageScale - targetPlayer.GetHeadshotProtectionValue();
                break;

            case HitBodyType.arm_left_up:
            case HitBodyType.arm_right_up:
            case HitBodyType.arm_left_down:
            case HitBodyType.arm_right_down:
            case HitBodyType.leg_left_up:
            case HitBodyType.leg_right_up:
            case HitBodyType.leg_left_down:
            case HitBodyType.leg_right_down:
                scale = settings.battle.limbDamageScale;
                break;

            case HitBodyType.body_down:
            case HitBodyType.body_up:
                scale = settings.battle.bodyDamageScale;
                break;
        }

        result = Mathf.Clamp(scale * weaponDamage - damage, 0, float.PositiveInfinity);
        result /= targetPlayer.GetHp();
        return result;
    }

    public float GetEnemyAssistanceTimeout()
    {
        return _enemyAssistanceTimeout;
    }

    #region RESPONSE_ACTIONS

    /// <summary>
    /// Acts only when coming back from a battle room. It re-enables the camera weapon and armor and
    /// drops every enemy model without raising ActionRemovePlayers. It also kills all timers by
    /// their shared id and clears the flags so the next battle starts fresh.
    /// </summary>
    private void OnJoinLobbyRoom(Room room)
    {
        if (_isInBattleRoom)
        {
            GameEnvironment.Instance.Weapon.CheckCamWeapon();
            GameEnvironment.Instance.Armory.CheckCamArmor();
            _myModel.ResetLeftBattleEvent();
            ResetPlayersModelsList();
            DOTween.Kill(_timersTweenId);
            // Only the respawn tween clears its own field in OnKill, so the other two timer
            // references are cleared here.
            _voteTimerTween = null;
            _timeLeftTimerTween = null;
            _roomBalanceData = null;
            _isInBattleRoom = false;
            // Lets the first players-data update of the next battle start a new time-left
            // countdown.
            _timeLeftInit = false;
        }
    }

    private void OnJoinBattleRoom(Room room)
    {
        GameEnvironment.Instance.AwardBattle.ClearBattleAward();
        // The mode is parsed from the room's group id and falls back to deathmatch when parsing
        // fails.
        _battleMode = Utils.ParseEnum<BattleMode>(room.GroupId, BattleMode.DEATH_MATCH);
        
        string startedMapId = GameEnvironment.Instance.Battle.GetStartedMapName();
        // Balance data is looked up by the started map name, while the spawn points below are
        // looked up by the active scene name, so both names must match a room entry.
        RoomsBalanceData roomBalanceData =
            _staticData.GetRoomData().ToList()
                .Find(r => r.roomId == startedMapId);
        if (roomBalanceData == null)
        {
            Debug.LogErrorFormat("OnJoinBattleRoom. Error: roomBalanceData == null for mapId: [{0}]", startedMapId);
            return;
        }

        if (room == null)
        {
            Debug.LogErrorFormat("OnJoinBattleRoom. Error: room == null!");
            return;
        }

        Battle battleSettings = _staticData.GetSettings().battle;
        // The local user is expected in the room's player list; its id drives every is-it-me check
        // afterwards.
        User myUser = room.PlayerList.Find(f => f.IsItMe);
        _roomBalanceData = roomBalanceData;
        _myId = myUser.Id;
        // Without battle settings, the revive, vote and assistance values from before stay in
        // effect.
        if (battleSettings != null)
        {
            _reviveTimeSeconds = battleSettings.reviveTime;
            _newRoundVoteTime = battleSettings.newRoundVoteTime;
            _enemyAssistanceTimeout = battleSettings.enemyAssistanceTimeout;
        }
        else
        {
            Debug.LogErrorFormat("OnJoinBattleRoom. Error: battleSettings == null!");
        }
        
        // Per-room state is reset before views are told about the join.
        _battleSessionVoteTime = 0;
        _isInBattleRoom = true;
        _isWaitFirstPlayersDataUpdate = true;
        _isNewRound = false;
        _botNamesDictionary.Clear();
        _customStatistics.ResetStatistics();
        
        RoomsBalanceData roomData =
            _staticData.GetRoomData().ToList()
                .Find(r => r.roomId == SceneManager.GetActiveScene().name);

        if (roomData == null)
        {
            Debug.LogErrorFormat("OnJoinBattleRoom. roomData == null!");
            return;
        }

        // Views receive the spawn points only after all the state above is set.
        ActionJoinBattleRoom(new JoinRoomData {spawnPointsList = roomData.spawnPoints});
        
        // Counts battles in finalCountBattle only while all five map finals are set in player
        // prefs and the whole-story final is not.
        if (PlayerPrefsX.GetBool(EStoreEvents.military_Final.ToString()))
        {
            if (PlayerPrefsX.GetBool(EStoreEvents.east_Final.ToString()))
            {
                if (PlayerPrefsX.GetBool(EStoreEvents.port_Final.ToString()))
                {
                    if (PlayerPrefsX.GetBool(EStoreEvents.factory_Final.ToString()))
                    {
                        if (PlayerPrefsX.GetBool(EStoreEvents.torgo_Final.ToString()))
                        {
                            if (!PlayerPrefsX.GetBool(EStoreEvents.finalAllStory.ToString()))
                            {
                                int countBattle = PlayerPrefsX.GetInt("finalCountBattle");
                                countBattle++;
                                PlayerPrefsX.SetInt("finalCountBattle", countBattle);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the server's initial statistics for the statistics model. Any entry with kills
    /// marks first blood as already taken, so joining a battle in progress does not raise
    /// ActionFirstBlood on a later kill.
    /// </summary>
    private void OnResponseInitStatistics(List<responseStatsEvent> statisticsList)
    {
        List<ResponseStatisticData> statisticDataList = new List<ResponseStatisticData>();

        foreach (responseStatsEvent responseStat in statisticsList)
        {
            ResponseStatisticData statisticData = new ResponseStatisticData(responseStat.id, responseStat.kills, responseStat.deaths, responseStat.points);
            if (responseStat.kills > 0)
            {
                _customStatistics.isFirstBlood = true;
            }
            statisticDataList.Add(statisticData);
        }
        _battleStatisticModel.UpdateResponeStatistics(statisticDataList);

    }
    /// <summary>
    /// Respawns each listed player's model by id and skips ids with no model. For the local player
    /// it adds the time since the last death to the session downtime and clears enemy assistance.
    /// Other players are announced through ActionSpawnPlayer, except squad teammates.
    /// </summary>
    private void OnRespawnEvent(List<reviveBroadcastEvent> reviveBroadcastDataList)
    {
        List<ReviveData> result = new List<ReviveData>();

        foreach (var reviveBroadcastData in reviveBroadcastDataList)
        {
            IPrimitivePlayerModel playerModel = _playersModelsList.Find(pModelData => pModelData.GetId() == reviveBroadcastData.id);
            if (playerModel == null)
            {
                Debug.LogErrorFormat("OnRespawnEvent. Error: no playerModel for id: {0}", reviveBroadcastData.id);
                continue;
            }

            var rewiveData = new ReviveData(reviveBroadcastData.id, reviveBroadcastData.spawn);
            playerModel.Respawn(rewiveData);

            
            if (reviveBroadcastData.id == _myId)
            {
                _customStatistics.timeOfBirth = Time.realtimeSinceStartup;
                // Example: a death at 100.0 s and a respawn at 108.5 s add 8.5 s of downtime.
                _customStatistics.battleSessionDownTime += Time.realtimeSinceStartup - _customStatistics.myLastDeathTimestamp;
                ResetEnemiesAssistance();
            }
            else if(_battleMode == BattleMode.SQUAD_MATCH)
            {
                if(IsFriend(playerModel.GetId()) == false)
                {
                    ActionSpawnPlayer(playerModel);
                }
            }
            else
            {
                ActionSpawnPlayer(playerModel);
            }

            result.Add(rewiveData);
        }

        // The statistics model gets the whole broadcast list, skipped ids included, but only when
        // at least one player respawned.
        if (result != null && result.Count > 0)
        {
            _battleStatisticModel.UpdateStatisticWithRespawn(reviveBroadcastDataList);
        }
    }
    /// <summary>
    /// Ranks players by points, highest first, to find the local place. It then counts the battle,
    /// starts the vote countdown and clears the enemy models. Setting _isNewRound makes the next
    /// players-data update start a new round.
    /// </summary>
    private void OnGameOverEvent(List<gameOverBroadcastEvent> gameOverDataList, int voteTime)
    {
        // Taken before sorting; it refers to the same entry either way and is read below for
        // deaths and points.
        gameOverBroadcastEvent gameOverMyData = gameOverDataList.Find(data => data.id == _myModel.GetId());

        gameOverDataList.Sort(
            delegate(gameOverBroadcastEvent gameOverA, gameOverBroadcastEvent gameOverB)
            {
                return gameOverB.points.CompareTo(gameOverA.points);
            });

        // FindIndex is 0-based, so adding 1 gives the place, and an absent id gives 0. Example:
        // points 50, 80 and 30, with the local player on 50, sort to 80, 50, 30 and give place 2.
        int myPlace = gameOverDataList.FindIndex(data => data.id == _myModel.GetId()) + 1;
        // Only place 1 counts as a win.
        _playerEntity.IncrementBattlesCount(myPlace == 1, _battleMode);
        GameEnvironment.Instance.AwardBattle.SetMyStatisticPlace(myPlace);

        ResetEnemiesAssistance();
        _myModel.ResetGameOverEvent();
        _isNewRound = true;
        _battleSessionVoteTime = voteTime;
        _customStatistics.myDeaths = gameOverMyData.deaths;
        _customStatistics.points = gameOverMyData.points;

        SetVoteTimer(voteTime);
        _battleStatisticModel.UpdateStatisticsWithGameOver(gameOverDataList);
        ActionGameOverStatistic(gameOverDataList);
        
        // Enemy models are disposed and ActionRemovePlayers is raised before ActionGameOver, so
        // views see the list cleared first.
        ResetPlayersModelsList(true);
        ActionGameOver(voteTime);
    }
    private void OnVoteSucces(List<voteBroadcastEvent> voteList)
    {
        ActionVote(voteList);
    }

    /// <summary>
    /// Ignored until the first players-data update. Source and target are resolved as the living
    /// players at the given spawn ids. A missing source drops the entry. A missing target still
    /// lets an enemy source play its shot, but the entry is left out of ActionShotBroadcast.
    /// </summary>
    private void OnShotBroadcast(List<shotBroadcastEvent> dataList)
    {
        if (_isWaitFirstPlayersDataUpdate)
        {
            return;
        }

        List<ShotData> shotDataList = new List<ShotData>();
        foreach (shotBroadcastEvent data in dataList)
        {
            IPrimitivePlayerModel sourcePlayerModel = GetPlayerModelBySpawn(data.pid);
            IPrimitivePlayerModel targetPlayerModel = GetPlayerModelBySpawn(data.tid);
            if (sourcePlayerModel == null)
            {
                Debug.LogWarningFormat("OnShotBroadcast. Warn! sourcePlayerModel == null!");
                continue;
            }

            var shotData = new ShotData(sourcePlayerModel, targetPlayerModel);
            if (sourcePlayerModel is IEnemyModel)
            {
                ((IEnemyModel) sourcePlayerModel).Shoot(shotData);
            }

            if (targetPlayerModel == null)
            {
                Debug.LogWarningFormat("OnShotBroadcast. Warn! targetPlayerModel == null!");
                continue;
            }

            shotDataList.Add(shotData);
        }

        ActionShotBroadcast(shotDataList);
    }

    /// <summary>
    /// Ignored until the first players-data update. Statistics take the raw list first. Each entry
    /// whose source and target are both found by id is then applied as a hit on the source and
    /// damage on the target. The loop also counts local headshots and flags enemies that hit the
    /// local player. On a kill it handles first blood, the kill series, the local respawn countdown
    /// and ActionKill.
    /// </summary>
    private void OnHitEnemyBroadcast(List<hitEnemyBroadcast> dataList)
    {
        if (_isWaitFirstPlayersDataUpdate)
        {
            return;
        }

        _battleStatisticModel.UpdateStatisticWithHits(dataList);

        List<HitData> hitDataList = new List<HitData>();
        foreach (hitEnemyBroadcast data in dataList)
        {
            IPrimitivePlayerModel sourcePlayerModel = _playersModelsList.Find(pModelData => pModelData.GetId() == data.sid);
            IPrimitivePlayerModel targetPlayerModel = _playersModelsList.Find(pModelData => pModelData.GetId() == data.tid);
            if (targetPlayerModel == null)
            {
                Debug.LogErrorFormat("OnHitEnemyBroadcast. Error: targetPlayerModel == null!");
                continue;
            }

            if (sourcePlayerModel == null)
            {
                Debug.LogErrorFormat("OnHitEnemyBroadcast. Error: sourcePlayerModel == null!");
                continue;
            }

            HitData hitData = new HitData(sourcePlayerModel, data.points, targetPlayerModel, data.pbody, data.php, data.hp);

            sourcePlayerModel.Hit(hitData);
            targetPlayerModel.Damage(hitData);

            if (data.sid == _myId && data.pbody == HitBodyType.head)
            {
                _customStatistics.headshots++;
            }

            // An enemy that hits the local player is flagged as assisting; a local respawn or a
            // game over clears the flag through ResetEnemiesAssistance.
            if (data.tid == _myId)
            {
                if(sourcePlayerModel is IEnemyModel)
                {
                    ((IEnemyModel) sourcePlayerModel).SetAssistance(true);
                }
                else
                {
                    Debug.LogErrorFormat("OnHitEnemyBroadcast. Error! This player was damaged by not enemy!");
                }
            }

            if (hitData.isTargetDead)
            {
                // First kill of the round, unless the initial statistics already showed kills.
                if (!_customStatistics.isFirstBlood)
                {
                    _customStatistics.isFirstBlood = true;
                    ActionFirstBlood(hitData);
                }

                if (data.sid == _myId)
                {
                    // Adds to the kill series when the local kill row reads exactly 2 at this
                    // point.
                    if (_myModel.GetKillRow() == 2)
                    {
                        _customStatistics.killsSeries++;
                    }
                }
                else if (data.tid == _myId)
                {
                    _customStatistics.myLastDeathTimestamp = Time.realtimeSinceStartup;

                    // The tween stays alive after finishing because of SetAutoKill(false), so a
                    // later death restarts it instead of creating a new one. OnKill clears the
                    // field when the shared id is killed.
                    if (_respawnTimerTween != null)
                    {
                        _respawnTimerTween.Restart(true, -1);
                    }
                    else
                    {
                        // Counts from _reviveTimeSeconds down to 0 over that many seconds on the
                        // fixed update, reporting whole seconds; for a 5-second revive time it
                        // reports 5, 4, 3, 2, 1, 0.
                        _respawnTimerTween = DOTween.To(() => _reviveTimeSeconds,
                                OnTickRespawnTimer, 0, _reviveTimeSeconds).SetEase(Ease.Linear)
                            .SetUpdate(UpdateType.Fixed)
                            .SetAutoKill(false)
                            .SetId(_timersTweenId)
                            .OnKill(() => _respawnTimerTween = null)
                            .Play();
                    }

                    // A local death forces a statistics refresh.
                    _battleStatisticModel.ForceUpdateStatistics();
                }

                ActionKill(hitData);
            }

            hitDataList.Add(hitData);
        }

        ActionHitEnemyBroadcast(hitDataList);
    }

    /// <summary>
    /// Clears the assistance flag on every enemy and refreshes statistics only when at least one
    /// flag was set.
    /// </summary>
    private void ResetEnemiesAssistance()
    {
        bool isUpdateStatistics = false;
        _playersModelsList.ForEach(pModel =>
        {
            if (pModel is IEnemyModel)
            {
                IEnemyModel enemyModel = (IEnemyModel) pModel;
                if (enemyModel.IsAssistance())
                {
                    enemyModel.SetAssistance(false);
                    isUpdateStatistics = true;
                }
            }
        });

        if (isUpdateStatistics)
        {
            _battleStatisticModel.ForceUpdateStatistics();
        }
    }

    /// <summary>
    /// The tween calls this on every fixed update, and only a change in the whole-second value is
    /// passed on.
    /// </summary>
    private void OnTickRespawnTimer(int respawnTime)
    {
        if (_respawnCooldownTime != respawnTime)
        {
            _respawnCooldownTime = respawnTime;
            ActionTickRespawnTimer(respawnTime);
        }
    }

    private void OnSpawnBonusBroadcast(spawnBonusBroadcastEvent data)
    {
        ActionSpawnBonusBroadcast(data);
    }

    private void OnHitBonusBroadcast(hitBonusBroadcastEvent data)
    {
        ActionHitBonusBroadcast(data);
    }

    /// <summary>
    /// Session time runs from the join timestamp set when the local player last appeared in players
    /// data. Resource points add up across rounds in battleSessionPoints. The rating is sent to the
    /// award entity before views get ActionAwardBattle.
    /// </summary>
    private void OnAwardBattle(AwardBattleData data)
    {
        _customStatistics.battleSessionTime = Time.realtimeSinceStartup - _customStatistics.myJoinBattleTimestamp;
        _customStatistics.battleSessionPoints += data.resource_points;

        IAwardBattle awardBattleEntity = GameEnvironment.Instance.AwardBattle;
        awardBattleEntity.UpdateMyBattleRating(new BattleRatingData
        {
            kills = data.kills,
            shotsGoal = data.shotsGoal,
            shots = data.shots,
            deaths = _customStatistics.myDeaths,
            killsSeries = _customStatistics.killsSeries,
            headshots = _customStatistics.headshots,
            points = _customStatistics.points,
            downTime = _customStatistics.battleSessionDownTime,
            earnedRankPoints = _customStatistics.battleSessionPoints,
            battleSessionTime = _customStatistics.battleSessionTime
        });

        ActionAwardBattle(data);
    }

    #endregion

    #region TICK_DATA_FROM_SERVER

    /// <summary>
    /// Handles each server tick. It updates the teams, requests initial statistics on the first
    /// tick after a join and starts a pending new round. It then starts the time-left countdown if
    /// none is running, reconciles the player models and feeds the statistics model. The round
    /// starts before the list update, which comes before the statistics.
    /// </summary>
    private void OnUpdatePlayersData(List<PlayersData> playersDataList, int timeLeft, TeamData fistTeamData,
        TeamData secondTeamData)
    {
        _firstTeamData = fistTeamData;
        _secondTeamData = secondTeamData;

        // The first team is checked first; if neither team lists the local id, the previous team
        // data stays.
        if (_firstTeamData != null && _firstTeamData.members.Contains(_myId))
        {
            _myTeamData = _firstTeamData;
        }
        else if (_secondTeamData != null && _secondTeamData.members.Contains(_myId))
        {
            _myTeamData = _secondTeamData;
        }

        Debug.Log("UpdatePlayersDataFromSever. data count = " + playersDataList.Count);

        if (_isWaitFirstPlayersDataUpdate)
        {
            GameEnvironment.Instance.NetProvider.RequestStatsEvent();
            _isWaitFirstPlayersDataUpdate = false; //так как первое обновление респавн вызывается до инициализации статистики
        }

        if (_isNewRound)
        {
            StartNewRound();
        }

        SetTimeLeftTimer(timeLeft);

        UpdatePlayersDataList(playersDataList);

        _battleStatisticModel.UpdateStatistics(playersDataList);
    }

    /// <summary>
    /// Starts the countdown only once. Values from later ticks are ignored until the tween reaches
    /// 0 or the lobby is joined.
    /// </summary>
    private void SetTimeLeftTimer(int secondsLeft)
    {
        if (!_timeLeftInit)
        {
            _timeLeftSeconds = secondsLeft;
            // Counts down from the server's seconds left, so each tick reports a whole second.
            _timeLeftTimerTween = DOTween.To(() => secondsLeft, OnTickTimeLeftTimer, 0, secondsLeft)
                .SetEase(Ease.Linear)
                .SetUpdate(UpdateType.Fixed)
                .SetId(_timersTweenId)
                .SetAutoKill()
                .SetUpdate(false)
                .Play();
            _timeLeftInit = true;
        }
    }

    /// <summary>
    /// Reaching 0 clears _timeLeftInit, so the next players-data update starts a fresh countdown.
    /// </summary>
    private void OnTickTimeLeftTimer(int timeLeft)
    {
        if (_timeLeftSeconds != timeLeft)
        {
            if (timeLeft == 0)
            {
                _timeLeftInit = false;
            }
            _timeLeftSeconds = timeLeft;
            ActionTickTimeLeftTimer(timeLeft);
        }
    }

    /// <summary>
    /// Each game over starts a new vote tween, which is killed automatically when done and shares
    /// the timers id.
    /// </summary>
    private void SetVoteTimer(int voteTimeLeft)
    {
        _voteTimerTween = DOTween.To(() => voteTimeLeft, OnTickVoteTimer, 0, voteTimeLeft).SetEase(Ease.Linear)
            .SetUpdate(UpdateType.Fixed)
            .SetAutoKill()
            .SetId(_timersTweenId)
            .Play();
    }

    /// <summary>
    /// Only changes in the whole-second value are passed on.
    /// </summary>
    private void OnTickVoteTimer(int voteTime)
    {
        if (_voteTimeSeconds != voteTime)
        {
            _voteTimeSeconds = voteTime;
            ActionTickVoteTimer(voteTime);
        }
    }

    #endregion ^^ TICK ^^

    /// <summary>
    /// Runs once per game over, on the next players-data update. Without enough energy it returns
    /// before any reset, and because _isNewRound is already cleared it is not retried. Otherwise
    /// the map price is debited, weapon and armor are re-enabled and paints are debited. Frags and
    /// statistics are then reset before ActionStartNewRound.
    /// </summary>
    private void StartNewRound()
    {
        _isNewRound = false;
        IResourcesEntity resources = GameEnvironment.Instance.Resources;
        // Example: 10 energy against a price of 10 passes, but 9 does not.
        if (resources.GetEnergy() >= GetMapEnergyPrice())
        {
            resources.DebitEnergy(GetMapEnergyPrice());
            //надо включить оружие, оно могло выключиться в предыдущем бое
            GameEnvironment.Instance.Weapon.CheckCamWeapon();
            GameEnvironment.Instance.Armory.CheckCamArmor();
            _playerEntity.DebitWeaponPaint();
            _playerEntity.DebitArmoryPaint();
        }
        else
        {
            Debug.Log("StartNewRound. Dont have energy!");
            return;
        }

        _myModel.ResetFragsResource();
        _battleStatisticModel.ClearPlayersStatistics();
        _customStatistics.ResetStatistics();
        ActionStartNewRound();
    }

    /// <summary>
    /// Leaves only the local model in the list. With the flag set, enemy models are first disposed
    /// and announced through ActionRemovePlayers; without it they are dropped silently.
    /// </summary>
    private void ResetPlayersModelsList(bool isCallActionRemovePlayers = false)
    {
        if (isCallActionRemovePlayers)
        {
            // RemovePlayers builds its own removal list, so the live list passed here is not
            // changed while it is being enumerated.
            RemovePlayers(_playersModelsList);
        }

        if (_playersModelsList != null && _playersModelsList.Count > 1)
        {
            _playersModelsList.RemoveAll(pModelData => pModelData.Equals(_myModel) == false);
        }
    }

    /// <summary>
    /// Adds models whose id is not listed yet and skips duplicates. A model is announced through
    /// ActionSpawnPlayer only when its spawn id is not 0, and in squad mode only when it is not a
    /// teammate.
    /// </summary>
    private void AddNewPlayers(List<IPrimitivePlayerModel> playersModelsList)
    {
        foreach (IPrimitivePlayerModel playerModel in playersModelsList)
        {
            if (_playersModelsList.Exists(pModelData => pModelData.GetId() == playerModel.GetId()) == false)
            {
                _playersModelsList.Add(playerModel);
                if (playerModel.GetSpawnId() != 0)
                {
                    if(_battleMode == BattleMode.SQUAD_MATCH)
                    {
                        if(IsFriend(playerModel.GetId()) == false)
                        {
                            ActionSpawnPlayer(playerModel);
                        }
                    }
                    else
                    {
                        ActionSpawnPlayer(playerModel);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes by id in two passes. The first pass collects matching listed models, skipping
    /// unknown ids and the local model. The second disposes and removes them. Collecting first
    /// leaves the list unchanged while the caller's list, which may be the same list, is
    /// enumerated. ActionRemovePlayers is raised even when nothing was removed.
    /// </summary>
    private void RemovePlayers(List<IPrimitivePlayerModel> playersModelsList)
    {
        if (playersModelsList == null)
        {
            Debug.LogErrorFormat("RemovePlayers. Error: playersDalaList == null!");
            return;
        }

        List<IPrimitivePlayerModel> removeList = new List<IPrimitivePlayerModel>();

        foreach (IPrimitivePlayerModel pModel in playersModelsList)
        {
            IPrimitivePlayerModel removedPlayerModel = _playersModelsList.Find(pModelData => pModelData.GetId() == pModel.GetId());
            if (removedPlayerModel == null || removedPlayerModel.Equals(_myModel))
            {
                continue;
            }
            
            removeList.Add(removedPlayerModel);
        }

        foreach (IPrimitivePlayerModel pModel in removeList)
        {
            pModel.Dispose();
            _playersModelsList.Remove(pModel);
        }
        ActionRemovePlayers(removeList);
    }

    /// <summary>
    /// Reconciles the model list with a server snapshot. Listed players missing from the snapshot
    /// are removed, though RemovePlayers never removes the local model. Snapshot players with no
    /// model are added: the local entry sets up the local model, and every other entry becomes a
    /// new EnemyModel.
    /// </summary>
    private void UpdatePlayersDataList(List<PlayersData> newPlayersDataList)
    {
        List<IPrimitivePlayerModel> removeList = new List<IPrimitivePlayerModel>();
        // With only the local model listed, there is nothing stale to remove.
        if (_playersModelsList.Count > 1)
        {
            foreach (IPrimitivePlayerModel playerOld in _playersModelsList)
            {
                PlayersData newPlayerData = newPlayersDataList.Find(f => f.id == playerOld.GetId());
                if (newPlayerData == null)
                {
                    removeList.Add(playerOld);
                }
            }
        }

        if (removeList.Count > 0)
        {
            RemovePlayers(removeList);
            removeList.Clear();
        }

        foreach (PlayersData playerData in newPlayersDataList)
        {
            // While only the local model is listed, the lookup is skipped, so every entry, the
            // local one included, counts as new, and the local entry re-initializes the local
            // model.
            IPrimitivePlayerModel playerModel =
                _playersModelsList.Count > 1
                    ? _playersModelsList.Find(f => f.GetId() == playerData.id)
                    : null;

            if (playerModel == null)
            {
                Debug.LogFormat("игрока {0} нет в списке игроков - добавление spawn = {1}, id = {2}, hp = {3}",
                    playerData.name, playerData.spawn, playerData.id, playerData.hp);

                if (playerData.id == _myId)
                {
                    _customStatistics.timeOfBirth = Time.realtimeSinceStartup;
                    // The pending vote time is taken off the session time once, at the first
                    // appearance after a game over.
                    if (_battleSessionVoteTime > 0)
                    {
                        _customStatistics.battleSessionTime -= _battleSessionVoteTime;
                        _battleSessionVoteTime = 0;
                    }

                    _customStatistics.myJoinBattleTimestamp = Time.realtimeSinceStartup;
                    _myModel.SetPlayerData(playerData);
                }
                else
                {
                    EnemyModel enemyModel = new EnemyModel(playerData);
                    
                    // removeList is reused here as the list of models to add.
                    removeList.Add(enemyModel);
                }
            }
        }

        if (removeList.Count > 0)
        {
            AddNewPlayers(removeList);
        }
    }

    private void OnThrowGrenadeBroadcast(int playerId)
    {
        // Passes on only whether the thrower is the local player.
        _myModel.ThrowGrenade(playerId == _myId);
    }

    private void OnChangePositionBroadcast(int playerId, int oldSpawnId, int newSpawnId)
    {
        IPrimitivePlayerModel playerModel = _playersModelsList.Find(pModel => pModel.GetId() == playerId);
        // Unknown ids are logged and otherwise ignored.
        if (playerModel != null)
        {
            playerModel.ChangePosition(oldSpawnId, newSpawnId);
        }
        else
        {
            Debug.LogErrorFormat("OnChangePositionBroadcast. Error: no playerModel for id: {0}. oldSpawn: {1}. newSpawn: {2}", playerId, oldSpawnId, newSpawnId);
        }
    }
}
