/*
 * Drives the client side of entering a battle and records the last battle played. StartBattle
 * stores the lobby choice in the current-battle fields and, by window type, begins with a server
 * start request, a scene load or a squad-room lookup. The outside call CompleteLoadingResources
 * and the network responses then move it through start, join and ready-to-join steps until the
 * stored success callback gets the battle type, map and location. The ready-to-join response and
 * the lobby-start event stay subscribed until Dispose; other network events are attached per step
 * and detached in their handlers.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

/// <summary>
/// Snapshot of the most recent battle built by BattleEntity.SaveLastBattle; startBattleTimestamp
/// holds the server time in seconds when it was saved.
/// </summary>
public class LastBattleData
{
    #region Properties
    public string levelName;
    public string location;
    public BattleType battleType;
    public long startBattleTimestamp;
    #endregion

    #region Constructors
    public LastBattleData(string lastLevelName, string lastLocation, BattleType lastBattleType, long startTimestamp)
    {
        levelName = lastLevelName;
        location = lastLocation;
        battleType = lastBattleType;
        startBattleTimestamp = startTimestamp;
    }
    #endregion
}

public class BattleEntity : IBattle, IDisposable
{
    #region Fields
    private INetworkProvider _networkProvider;
    private ISquad _squadEntity;

    private LastBattleData _lastBattleData;
    private AnalyticsItemType _lastBattleModeAnalytics;

    private string _mapName;
    private string _locationName;
    private BattleType _battleType;
    private TypeWindowInBattle _windowModeType;

    /// <summary>
    /// Room name sent with JoinSquadBattle; only the join path sets it, every other
    /// SetupCurrentBattle call resets it to empty.
    /// </summary>
    private string _unicJoinMapName;
    private Action<BattleType, string, string> _actionStartBattleComplete;
    private Action _actionReadyToJoin;

    private bool _isInBattle;
    /// <summary>
    /// Join-match choice held between the GetSquadBattles request and its response; set to null
    /// once the response is handled.
    /// </summary>
    private ButtonBattleItemContextLobby savedJoinbuttonBattleData = new ButtonBattleItemContextLobby();
    #endregion

    #region Constructors
    /// <summary>
    /// ReadyToJoinEvent stays subscribed for the object's lifetime, so every ready-to-join success
    /// goes to whichever callback InitReadyToJoin stored last.
    /// </summary>
    public BattleEntity(INetworkProvider networkProvider, ISquad squadEntity)
    {
        _networkProvider = networkProvider;
        _squadEntity = squadEntity;

        _networkProvider.EventsAgregator.ReadyToJoinEvent.ResponseSuccess += OnReadyToJoin;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby += OnStartLobby;
    }
    #endregion

    #region Methods
    #region Public
    public void Dispose()
    {
        _networkProvider.EventsAgregator.ReadyToJoinEvent.ResponseSuccess -= OnReadyToJoin;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby -= OnStartLobby;
    }

    public void SetInBattle(bool isInBattle)
    {
        _isInBattle = isInBattle;
    }

    public bool IsInBattle()
    {
        return _isInBattle;
    }

    /// <summary>
    /// RANKED_MATCH asks the server to start and loads the map after the reply; DEATH_MATCH and
    /// SQUAD_MATCH load the map first and ask the server from CompleteLoadingResources; JOIN_MATCH
    /// fetches squad rooms to find the map. Other types only set the fields.
    /// </summary>
    public void StartBattle(ButtonBattleItemContextLobby buttonBattleData, Action<BattleType, string, string> successCallback)
    {
        _actionStartBattleComplete = successCallback;

        SetupCurrentBattle(buttonBattleData.WindowBattle, buttonBattleData.ModeBattle, buttonBattleData.NameBandleMap, buttonBattleData.NameLocation);

        switch (buttonBattleData.WindowBattle)
        {
            case TypeWindowInBattle.RANKED_MATCH:
                ConfirmStartBattle();
                break;
            case TypeWindowInBattle.DEATH_MATCH:
            case TypeWindowInBattle.SQUAD_MATCH:
                StartLoadBattleMap();
                break;
            case TypeWindowInBattle.JOIN_MATCH:
                savedJoinbuttonBattleData = buttonBattleData;
                // Detaching before attaching leaves exactly one handler even when a join is
                // requested repeatedly.
                _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess -= InitJoinSquadBattle;
                _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess += InitJoinSquadBattle;
                _networkProvider.GetSquadBattles();
                break;
            default: break;
        }
    }

    /// <summary>
    /// Ranked matches were only started on the server at this point, so their map loads now and
    /// CompleteLoadingResources sends ready-to-join later; the other types already loaded their map
    /// and send it at once.
    /// </summary>
    public void InitReadyToJoin(Action result)
    {
        _actionReadyToJoin = result;

        switch (_windowModeType)
        {
            case TypeWindowInBattle.RANKED_MATCH:
                StartLoadBattleMap();
                break;
            case TypeWindowInBattle.DEATH_MATCH:
            case TypeWindowInBattle.SQUAD_MATCH:
            case TypeWindowInBattle.JOIN_MATCH:
                ConfirmReadyToJoin();
                break;
            default: break;
        }
    }

    public string GetStartedMapName()
    {
        return _mapName;
    }

    /// <summary>
    /// Logs an error but still returns null before any battle is saved, so callers must handle
    /// null.
    /// </summary>
    public LastBattleData GetLastBattleData()
    {
        if (_lastBattleData == null)
        {
            Debug.LogErrorFormat("GetLastBattleData. _lastBattleData == null!");
        }
        return _lastBattleData;
    }

    public AnalyticsItemType GetLastBattleModeAnalytics()
    {
        return _lastBattleModeAnalytics;
    }

    /// <summary>
    /// The record is stored before the mode switch, so an unlisted mode still replaces
    /// _lastBattleData before the exception is thrown.
    /// </summary>
    public void SaveLastBattle(BattleType mode, string level, string location)
    {
        _lastBattleData = new LastBattleData(level, location, mode, MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetServerTimeSeconds());
        switch (mode)
        {
            case BattleType.deathmatch:
                _lastBattleModeAnalytics = AnalyticsItemType.battle;
                break;
            case BattleType.squadmatch:
                _lastBattleModeAnalytics = AnalyticsItemType.battleSquad;
                break;
            case BattleType.ratingmatch:
                _lastBattleModeAnalytics = AnalyticsItemType.battleRanked;
                break;
            case BattleType.territory:
                _lastBattleModeAnalytics = AnalyticsItemType.notdefined;
                break;
            default:
                throw new ArgumentOutOfRangeException("mode", mode, null);
        }
    }

    public TypeWindowInBattle GetModeWindow()
    {
        return _windowModeType;
    }

    public BattleType GetBattleModeType()
    {
        return _battleType;
    }

    /// <summary>
    /// Called once the battle scene has loaded; the next step is a server start for deathmatch and
    /// squad, ready-to-join for ranked, and the room join for a join match.
    /// </summary>
    public void CompleteLoadingResources()
    {
        switch (_windowModeType)
        {
            case TypeWindowInBattle.DEATH_MATCH:
            case TypeWindowInBattle.SQUAD_MATCH:
                ConfirmStartBattle();
                break;
            case TypeWindowInBattle.RANKED_MATCH:
                ConfirmReadyToJoin();
                break;
            case TypeWindowInBattle.JOIN_MATCH:
                ConfirmJoinSquadBattle();
                break;
            default: break;
        }
    }
    #endregion

    #region Private
    private void SetupCurrentBattle(TypeWindowInBattle windowModeType, BattleType battleType, string mapName, string locationName, string unicJoinMapName = "")
    {
        _mapName = mapName;
        _battleType = battleType;
        _windowModeType = windowModeType;
        _locationName = locationName;
        _unicJoinMapName = unicJoinMapName;
    }

    /// <summary>
    /// An empty map name only logs, so the flow stops with no callback; a join match whose room
    /// name was not in the server list ends here.
    /// </summary>
    private void StartLoadBattleMap()
    {
        if (!string.IsNullOrEmpty(_mapName))
        {
            LoadingScene.LoadScene(_mapName, true, () => Debug.Log("Loading scene complete"));
        }
        else
        {
            Debug.LogErrorFormat("StartLoadBattleMap. mapName is empty!");
        }
    }

    private void StartBattleCompleteSuccess(string finalMapId)
    {
        _networkProvider.EventsAgregator.StartBattleEvent.ResponseSuccess -= StartBattleCompleteSuccess;
        StartBattleComplete(finalMapId);
    }

    /// <summary>
    /// Takes the server's map id as the current map and, when the static room table has that
    /// roomId, its location; otherwise the earlier location stays (empty for join matches).
    /// </summary>
    private void StartBattleComplete(string finalMapId)
    {
        _mapName = finalMapId;
        RoomsBalanceData room = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData().ToList().Find(m => m.roomId == _mapName);
        if (room != null)
        {
            _locationName = room.location;
        }

        InitReadyToJoin(ReadyToJoinComplete);
    }

    private void ReadyToJoinComplete()
    {
        _actionStartBattleComplete?.Invoke(_battleType, _mapName, _locationName);
    }

    /// <summary>
    /// Only result code 0 with a non-empty list continues. The room is matched by name against the
    /// chosen map; its level becomes the map to load, or empty when no room matches, and the chosen
    /// name is kept as the join id.
    /// </summary>
    private void InitJoinSquadBattle(int res, List<RoomsSquad> rooms)
    {
        _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess -= InitJoinSquadBattle;

        if (rooms == null || rooms.Count == 0)
        {
            Debug.LogErrorFormat("InitJoinSquadBattle. rooms == null or empty list!");
            return;
        }

        if (res == 0)
        {
            RoomsSquad room = rooms.Find(f => f.name == savedJoinbuttonBattleData.NameBandleMap);
            string level = room != null ? room.level : string.Empty;
            string location = string.Empty;

            SetupCurrentBattle(savedJoinbuttonBattleData.WindowBattle, savedJoinbuttonBattleData.ModeBattle, level, location, savedJoinbuttonBattleData.NameBandleMap);
            savedJoinbuttonBattleData = null;
            StartLoadBattleMap();
        }
    }

    /// <summary>
    /// The reply arrives in StartBattleCompleteSuccess, which detaches itself, so one handler runs
    /// per request.
    /// </summary>
    private void ConfirmStartBattle()
    {
        _networkProvider.EventsAgregator.StartBattleEvent.ResponseSuccess -= StartBattleCompleteSuccess;
        _networkProvider.EventsAgregator.StartBattleEvent.ResponseSuccess += StartBattleCompleteSuccess;
        _networkProvider.StartBattle(_mapName, _battleType);
    }

    /// <summary>
    /// The reply lands in OnJoinSquadBattle, which continues with StartBattleComplete on the
    /// current map name.
    /// </summary>
    private void ConfirmJoinSquadBattle()
    {
        _networkProvider.EventsAgregator.JoinSquadBattleEvent.ResponseSuccess += OnJoinSquadBattle;
        _networkProvider.JoinSquadBattle(_unicJoinMapName);
    }

    private void ConfirmReadyToJoin()
    {
        _networkProvider.ReadyToJoin();
    }

    private void OnJoinSquadBattle()
    {
        _networkProvider.EventsAgregator.JoinSquadBattleEvent.ResponseSuccess -= OnJoinSquadBattle;
        StartBattleComplete(_mapName);

        //Analytics
        Dictionary<string, object> param = new Dictionary<string, object>();
        // The single analytics parameter uses the active scene name as its key.
        param.Add(SceneManager.GetActiveScene().name, "TemmateJoined");
        CEAnalytics eventAnalytics = new CEAnalytics
        {
            EventName = AnalyticsEventName.BattlesSuad_v1,
            IsHasEventValue = true,
            Parameters = param,
            EventValue = 1f
        };
        CustomEventDelegate.OnEvent(eventAnalytics);
    }

    //battle events
    private void OnReadyToJoin()
    {
        _actionReadyToJoin?.Invoke();
    }

    private void OnStartLobby()
    {
        SetInBattle(false);
    }
    #endregion
    #endregion
}
