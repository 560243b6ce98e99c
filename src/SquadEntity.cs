/*
 * Keeps the client's squad state: it subscribes to network events as soon as it is constructed,
 * caches the player's own squad data and the squad chat history, and turns service broadcasts into
 * notices, reloads and league-change events. Joinable squad battles come from GetSquadBattles
 * responses, are stamped with absolute server-time deadlines, and are pruned by the one-second
 * timer tick. Listeners learn of list changes through ActionReadyRoomsSquadData. The message
 * history stays null until the first restore succeeds. Dispose detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SquadEntity : ISquad, IDisposable
{
    private INetworkProvider _networkProvider;
    private IStaticData _staticData;
    private ITickable _timers;
    private SquadData _squadData;

    // Событие получения заявки на вступление в сквад боя.
    public event Action<List<RoomsSquad>> ActionReadyRoomsSquadData = (a)=> { };

    // Событие получения сообщения о запуске сквадного боя.
    public event Action<msgs> ActionStartSquadBattle = (a) => { };

    // Событие получения данных игрока.
    public event Action<SquadData, List<SquadUserData>> ActionGetPlayerSquad = (SquadData a, List<SquadUserData> b) => { };

    // Событие об изменении лиги сквада.
    public event Action<LeagueId, bool> ActionSquadLeagueChanged = (a, b)  => { };

    // Событие когда прочитали сообшения из чата скваада с сервера.
    public event Action ActionMessagesRestored = ()  => { };

    // Сохранненные сквадные сообщения в залогиненном состоянию, что бы не запрашивать каждый раз когда переходим в клановый чат.
    private List<msgs> _savedSquadMessages;

    // Список боев сквада.
    private List<RoomsSquad> _activeSquadBattlesList = new List<RoomsSquad>();

    /// <summary>
    /// Battles that can still be joined: rebuilt from scratch on every battle update, while the
    /// active list is merged by room name.
    /// </summary>
    private List<RoomsSquad> _liveSquadBattlesList = new List<RoomsSquad>();

    /// <summary>
    /// Timers come from the GameEnvironment singleton rather than a parameter, so that singleton
    /// must exist before construction, and handlers are attached right away.
    /// </summary>
    public SquadEntity(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData, IResourcesEntity resources)
    {
        _networkProvider = networkProvider;
        _staticData = staticData;
        _timers = MonoBehaviourSingleton<GameEnvironment>.Instance.Timers;
        RegisterActions();
    }

    /// <summary>
    /// Each subscription here must be matched by a removal in UnregisterActions, or handlers stay
    /// attached after Dispose.
    /// </summary>
    private void RegisterActions()
    {
        _timers.ActionTickOneSecond += OnTickOneSecond;
        _networkProvider.EventsAgregator.SquadMessageBroadcastEvent.ResponseSuccess += OnSquadMessageBroadcast;
        _networkProvider.EventsAgregator.GetSquadMessagesEvent.ResponseSuccess += OnGetSquadMessages;
        _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess += OnGetMySquad;
    }

    /// <summary>
    /// The timer handler is removed unconditionally; network handlers are removed only when a
    /// provider is present.
    /// </summary>
    private void UnregisterActions()
    {
        _timers.ActionTickOneSecond -= OnTickOneSecond;
        if (_networkProvider != null)
        {
            _networkProvider.EventsAgregator.SquadMessageBroadcastEvent.ResponseSuccess -= OnSquadMessageBroadcast;
            _networkProvider.EventsAgregator.GetSquadMessagesEvent.ResponseSuccess -= OnGetSquadMessages;
            _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess -= OnGetMySquad;
        }
    }

    /// <summary>
    /// Data is kept only when its id matches the current player's squad. This stops responses about
    /// other squads from overwriting _squadData, whose skillRating the league-change logic reads.
    /// </summary>
    private void OnGetMySquad(SquadData data, List<SquadUserData> users)
    {
        if (data.id != MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().squad)        
            return;

        _squadData = data;
    }

    public void Dispose()
    {
        UnregisterActions();
    }
    public void LoadDataComplete()
    {
        // Starts the first battle-list fetch once loading has finished.
        GetSquadBattlesToJoin();
    }

    public List<msgs> GetSavedMessageHistory() {
        // Returns the list itself rather than a copy, or null before the first restore or after
        // ClearSquadMessages; later broadcasts are appended to this same list.
        return _savedSquadMessages;
    }

    private void OnTickOneSecond()
    {

        // A battle whose battleEndTimestamp equals the current time is already removed. For
        // example, with end 1000 and now 1000, the difference is 0, which is <= 0.
        long currentServerTime = _timers.GetServerTimeSeconds();
        int result = 0;

        result += _activeSquadBattlesList.RemoveAll(f => f.battleEndTimestamp - currentServerTime <= 0);
        // Live battles are also dropped once their join deadline has passed.
        result += _liveSquadBattlesList.RemoveAll(f => f.battleEndTimestamp - currentServerTime <= 0 || f.liveEndTime < currentServerTime);

        // The event fires when either list shrank, but it always carries the active list.
        if (result > 0)
        {
            ActionReadyRoomsSquadData.Invoke(_activeSquadBattlesList);
        }
    }

    // Реагируем на событие сообщения из канала клана
    // Перехватываем спец службные сообщения справок
    private void OnSquadMessageBroadcast(msgs message)
    {
        // An empty sender name marks a service notice whose text is a localization key rather than
        // chat.
        bool empty = String.IsNullOrEmpty(message.name);
        // Stays NewMessageInClanChat for ordinary messages and for keys not matched by the switch.
        var type = TypeNotice.NewMessageInClanChat;

        if (empty)
        {
            
            switch (message.text)
            {
                case "TK_SQUAD_BATTLE_START":
                    // The refresh is asynchronous, so ActionStartSquadBattle is raised before the
                    // updated battle list arrives.
                    GetSquadBattlesToJoin();
                    ActionStartSquadBattle(message);
                    Debug.Log("SendActionStartSquadBattle");
                    type = TypeNotice.JoinCommandBattle;
                    break;
                case "TK_SQUAD_PLAYER_JOINED":
                case "TK_SQUAD_PLAYER_LEFT":
                case "TK_SQUAD_TYPE_CHANGED":
                case "TK_SQUAD_RENAMED":
                    // Membership or identity changes reload the squad, and the reply reaches
                    // OnGetMySquad through GetSquadEvent.
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.RequestMySquad();
                    break;
                case "TK_SQUAD_INCREASED":
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.MessageIncreaseSquadCapacity();
                    break;
                case "TK_SQUAD_LEAGUE_WOOD":
                case "TK_SQUAD_LEAGUE_BRONZE":
                case "TK_SQUAD_LEAGUE_SILVER":
                case "TK_SQUAD_LEAGUE_GOLD":
                case "TK_SQUAD_LEAGUE_PLATINUM":
                case "TK_SQUAD_LEAGUE_DIAMOND":

                    List<LeaguesBalanceData> leaguesData = _staticData.GetLeaguesData().ToList();
                    // The league is found by matching its techMessage to the service key.
                    LeaguesBalanceData data = leaguesData.Find(lData => lData.techMessage.Equals(message.text));

                    if (data != null)
                    {
                        LeagueId leagueId = Utils.ParseEnum(data.id, LeagueId.none);
                        // Takes the last league, in static-data order, whose id contains "squad"
                        // and whose minRating is at or below the squad's rating. The flag is true
                        // when the announced league's minRating is higher. Example: rating 1200
                        // with squad leagues at 0, 1000 and 1500 matches 1000, so an announced
                        // league at 1500 gives true.
                        LeaguesBalanceData lastLeaguesData = _squadData == null ? null : leaguesData.Last(lData=> lData.minRating <= _squadData.skillRating && lData.id.Contains("squad"));
                        ActionSquadLeagueChanged.Invoke(leagueId, lastLeaguesData != null && lastLeaguesData.minRating < data.minRating);
                    }
                    else
                        Debug.LogErrorFormat("OnSquadMessageBroadcast. No league balance data for {0}", message.text);

                    break;
            }

            // Не показываем плашки со служебными сообщениями в чат.
            if(type != TypeNotice.JoinCommandBattle || (type == TypeNotice.JoinCommandBattle && MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsLobbySceneActive()))
                MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(type, string.Format("{0}", Localization.CheckKey(message.text)), string.Empty);
        }

        // Battle-start notices stay out of the history. Everything else, including ordinary chat,
        // is appended only once a history has been loaded.
        if (type != TypeNotice.JoinCommandBattle)
        {
            if (_savedSquadMessages != null)
                _savedSquadMessages.Add(message);
        }
    }

    // Получить сугублогоу боя для входа.
    public void GetSquadBattlesToJoin()
    {
        // A request is sent only if the player belongs to a squad. The handler is attached for
        // each request and removes itself when the reply arrives.
        if(!string.IsNullOrEmpty(MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().squad))
        {
            _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess += SuccsessGetSquadBattlesToJoin;
            _networkProvider.GetSquadBattles();
        }
    }

    private void SuccsessGetSquadBattlesToJoin(int result, List<RoomsSquad> rooms)
    {
        // Detaching first means the handler runs once per request. A non-zero result leaves both
        // lists unchanged.
        _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess -= SuccsessGetSquadBattlesToJoin;
        if (result == 0)
            UpdateSquadBattlesToJoin(rooms);
    }

    // Получить сугублоги боев.
    public List<RoomsSquad> GetActiveSquadBattlesList()
    {
        // Returns the live list object, which OnTickOneSecond and UpdateSquadBattlesToJoin keep
        // changing.
        return _activeSquadBattlesList;
    }

    public List<RoomsSquad> GetLiveSquadBattlesList()
    {
        return _liveSquadBattlesList;
    }

    // Обновить данные сквадных боев
    private void UpdateSquadBattlesToJoin(List<RoomsSquad> rooms)
    {
        // Cleared even when the response is empty, so no stale joinable battles remain.
        _liveSquadBattlesList.Clear();
        if (rooms.Count > 0)
        {
            Battle battle = _staticData.GetSettings().battle;
            long currentServerTime = _timers.GetServerTimeSeconds();
            int battleDuration = battle.battleDuration;

            // время для добавления игрока в сквад бой
            long joinableBattleDuration = battleDuration * battle.joinableDurationPartSquad;

            foreach (RoomsSquad room in rooms)
            {
                // room.battleTime is treated as seconds remaining, so battleDuration minus it is
                // elapsed time. Example: duration 300, join window 150, remaining 200 gives 150 -
                // 100 = 50 seconds left to join.
                long joinableTimeLeft = joinableBattleDuration - (battleDuration - room.battleTime);

                // Relative times become absolute server timestamps so the per-second tick can
                // compare them directly.
                room.battleEndTimestamp = currentServerTime + room.battleTime;
                room.liveEndTime = currentServerTime + joinableTimeLeft;


                if (joinableTimeLeft > 0)
                {
                    // The room's static data is matched by level. A room is listed as live unless
                    // its places equal half of maxSquadPlayers; for example, max 10 with places 5
                    // is excluded.
                    if(_staticData.GetRoomData().ToList().Find(r => r.roomId == room.level).maxSquadPlayers/2 != room.places)             
                        _liveSquadBattlesList.Add(room);
                }
                    
                // Replacing by name keeps one entry per room name and puts the fresh data at the
                // end.
                RoomsSquad previousRoom = _activeSquadBattlesList.Find(f => f.name == room.name);
                if (previousRoom != null)
                    _activeSquadBattlesList.Remove(previousRoom);
                _activeSquadBattlesList.Add(room);
            }
        }
        // Удаляем окнчивщиеся бои
        _activeSquadBattlesList.RemoveAll(roomData => !rooms.Exists(rData => rData.name.Equals(roomData.name)));
        // Raised after every successful update, even if nothing changed.
        ActionReadyRoomsSquadData(_activeSquadBattlesList);
    }

    // Очистить список сообщений после загрузки сообщений для удобноства перехода с одной вкладки на другую.
    public void ClearSquadMessages()
    {
        // After this, broadcasts are no longer appended and the next
        // RestoreSquadMessagesFromServer sends a new request.
        if (_savedSquadMessages != null)
            _savedSquadMessages = null;
    }

    // Запросить загрузку истории сообщений сквада, для единичного запроса(при первом входе в сквадный сообщений).
    public bool RestoreSquadMessagesFromServer()
    {
        // Returns true only when a request was actually sent. The history arrives later through
        // OnGetSquadMessages and ActionMessagesRestored.
        bool firstRequestMessages = _savedSquadMessages == null;
        if (firstRequestMessages)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.GetSquadMessages();
        }
        return firstRequestMessages;
    }
    
    // Заполняем список сообщений за текущую сессивю. Нужно, что бы не запрашивать информацию с сервера, если покинули вкладку и зашли снова.
    private void OnGetSquadMessages(SquadMessagesData squadMessagesData)
    {
        // A non-zero result leaves the saved history as it was.
        if (squadMessagesData.result == 0)
        {
                _savedSquadMessages = squadMessagesData.msgs;

            // Sorting by time puts the oldest message first, consistent with appending later
            // broadcasts at the end.
            _savedSquadMessages.Sort((x, y) => (x.time.CompareTo(y.time)));

            Debug.Log(_savedSquadMessages.Count + " squad messages was restored from server.");

            ActionMessagesRestored.Invoke();
        }
    }
}
