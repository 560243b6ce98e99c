/*
 * Caches tournament leaderboard data fetched from the server and answers rank, place, score,
 * time-left and lock queries for player and squad tournaments. ReceiveTournamentData lets only one
 * server request run at a time: it queues requests while one is pending or the public chat is
 * active. The queue is drained one entry at a time after each response, error, cache hit or chat
 * stop. Server responses are sorted by score, cached with an expiry, handed to the caller's
 * callback, and saved to Prefs when they describe the actual tournament. League and sub-league
 * lookups come from static balance data ordered by minimum rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TournamentsModel : System.IDisposable
{
    /// <summary>
    /// Both events start with a no-op handler, so raising them needs no null check.
    /// </summary>
    public event Action<TournamentData> ActionUpdateTournamentsData = (a) => { };
    public event Action<TournamentData> ActionTournamentIdCallback = (a) => { };

    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;

    private List<TournamentData> _tournamentsDataList = new List<TournamentData>();

    private bool _isWaitingDataFromServer;
    private bool _isWaitingPublicChatStop;

    /// <summary>
    /// These three fields hold the one request now waiting on the server; the response handlers
    /// read them to label the cached entry and find the callback.
    /// </summary>
    private TournamentId _waitReceiveTournamentId;
    private Action<TournamentData> _actionReceiveTournament;
    private List<TournamentId> _waitForQualificationTournamentsList = new List<TournamentId>();

    /// <summary>
    /// FIFO of requests that arrived while a server call or a public-chat stop was pending.
    /// </summary>
    private List<LastTournamentRequestData> _tournamentReceiveQueue = new List<LastTournamentRequestData>();

    /// <summary>
    /// Seconds a received entry stays valid; each server request overwrites it with the battle
    /// duration.
    /// </summary>
    private float _delayTimeReceiveTournamentData = 10.0f;
    private bool _waitReceiveIsActualTournament = true;

    public TournamentsModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData)
    {
        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;

        // Success and error handlers are attached for both player and squad groups; Reset detaches
        // the same four.
        _networkProvider.EventsAgregator.GetPlayerGroupEvent.ResponseSuccess += OnGetPlayerGroup; 
        _networkProvider.EventsAgregator.GetSquadGroupEvent.ResponseSuccess += OnGetSquadGroup;
        
        _networkProvider.EventsAgregator.GetPlayerGroupEvent.ResponseError += OnGetGroupErrorHandle;
        _networkProvider.EventsAgregator.GetSquadGroupEvent.ResponseError += OnGetGroupErrorHandle;
    }

    public void Dispose()
    {
        Reset();
    }

    /// <summary>
    /// When the public chat is active, the first call subscribes to the chat-stop event and queues
    /// itself instead of hitting the server.
    /// </summary>
    public void ReceiveTournamentData(TournamentId tournamentId, bool isActual = true, Action<TournamentData> result = null)
    {
        if (!_isWaitingPublicChatStop && GameEnvironment.Instance.Chat.IsPublicChatActive())
        {
            _isWaitingPublicChatStop = true;
            GameEnvironment.Instance.Chat.ActionPublicChatStopped += OnPublicChatStopped;
            _tournamentReceiveQueue.Add(new LastTournamentRequestData(tournamentId, isActual, result));
            return;
        }

        // The handlers rely on the single _waitReceive* slot, so any further request waits in the
        // queue until the current one resolves.
        if (_isWaitingDataFromServer || _isWaitingPublicChatStop)
        {
            _tournamentReceiveQueue.Add(new LastTournamentRequestData(tournamentId, isActual, result));
            return;
        }

        string id = $"{tournamentId}";
        bool isPlayerTournament = IsPlayerTournament(tournamentId);

        // The cache key is the pair (tournamentId, isActual), so actual and previous data are
        // stored separately.
        TournamentData requestTournamentData = _tournamentsDataList.Find(lData => lData.tournamentId == tournamentId && lData.isActual == isActual);
        // An entry expires once the clock passes its timestamp; for example, stored at 100s with a
        // 180s battle duration, it expires at 280s, and a call at 281s drops it and refetches.
        if (requestTournamentData != null && (UnityEngine.Time.realtimeSinceStartup - requestTournamentData.expireTimestamp) > 0)
        {
            _tournamentsDataList.Remove(requestTournamentData);
            requestTournamentData = null;
        }

        if (requestTournamentData == null)
        {
            // Set before the request so the response handler stamps the new entry with the current
            // battle duration.
            _delayTimeReceiveTournamentData = _staticData.GetSettings().battle.battleDuration;
            _isWaitingDataFromServer = true;
            _actionReceiveTournament = result;
            _waitReceiveTournamentId = tournamentId;
            _waitReceiveIsActualTournament = isActual;

            if (isPlayerTournament)
            {
                _networkProvider.GetPlayerGroup(id, isActual);
            }
            else
            {
                _networkProvider.GetSquadGroup(id, isActual);
            }
        }
        else
        {
            // A cache hit answers synchronously, then moves on to the next queued request, because
            // no response handler will do it.
            result?.Invoke(requestTournamentData);
            CheckDataRequestsQueue();
        }
    }

    public void GetQualifiedTournaments()
    {
        //Remove disqualified tournaments
        _tournamentsDataList.RemoveAll(tournamentData => tournamentData.groupData == null);

        // Usually only the first call reaches the server; the other two are queued and answered in
        // order as responses arrive.
        ReceiveTournamentData(TournamentId.PLAYER_DAY_TOURNAMENT, result: AnswerDayTournamentData);
        ReceiveTournamentData(TournamentId.PLAYER_WEEK_TOURNAMENT, result: AnswerWeekTournamentData);
        ReceiveTournamentData(TournamentId.PLAYER_MONTH_TOURNAMENT, result: AnswerMonthTournamentData);
    }

    /// <summary>
    /// Returns -1 when there is no cached entry or the player is not in its top list; the lookup
    /// takes the first entry for the id, actual or not.
    /// </summary>
    public int GetMyScore(TournamentId tournamentId)
    {
        string playerId = _playerEntity.GetData().id;
        int playerScore = GetPlayerScore(tournamentId, playerId);
        return playerScore;
    }

    /// <summary>
    /// Routes to the player or squad place lookup, which answers from the cache or fetches actual
    /// data first.
    /// </summary>
    public void ReceiveMyPlace(TournamentId tournamentId, Action<int> callbackPlace = null)
    {
        string playerId = _playerEntity.GetData().id;
        SquadData mySquadData = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data;
        string squadId = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad() ? (mySquadData != null ? mySquadData.id : string.Empty) : string.Empty;

        if (IsPlayerTournament(tournamentId))
            GetPlayerPlace(tournamentId, callbackPlace);
        else
            GetSquadPlace(tournamentId, callbackPlace);
    }

    /// <summary>
    /// With no cached data this logs an error and returns 1. Cached data without the player returns
    /// -1.
    /// </summary>
    public int GetPlayerPlace(TournamentId tournamentId)
    {
        TournamentData tournamentData = _tournamentsDataList.Find(t => t.tournamentId == tournamentId);
        if (tournamentData == null)
        {
            UnityEngine.Debug.LogErrorFormat("GetPlayerPlace. No tournament data for tournamentId: {0}", tournamentId);
            return 1;
        }

        return GetPlayerPlaceFromTournament(tournamentData);
    }

    public string GetTournamentTime(TournamentId tournamentId)
    {
        string time = string.Empty;
        ITickable timers = GameEnvironment.Instance.Timers;

        // The saved league group from Prefs supplies the end time; without one the qualification
        // label is shown.
        LeagueGroupData groupData = Prefs.GetLeagueGroup(tournamentId);
        TournamentData tournamentData = _tournamentsDataList.Find(tData => tData.tournamentId == tournamentId && tData.isActual);
        if (groupData != null)
        {
            // The qualification label is also shown when there is no cached actual data with group
            // data and the saved end time has already passed.
            if ((tournamentData == null || (tournamentData != null && tournamentData.groupData == null)) &&
                !timers.IsTournamentTimeAlive(groupData.endTime)) //dq
            {
                time = $"{Localization.CheckKey("TK_QUALIFICATION_NAME")}";
            }
            else
            {
                time = timers.GetTournamentTimeLeft(groupData.endTime);
            }
        }
        else
        {
            time = $"{Localization.CheckKey("TK_QUALIFICATION_NAME")}";
        }

        return time;
    }

    /// <summary>
    /// Checks run in priority order: the global cup rank minimum, then the tournament's own unlock
    /// level, then squad membership for squad tournaments.
    /// </summary>
    public TournamentLockType IsTournamentLocked(TournamentId tournamentId)
    {
        TournamentLockType lockType = TournamentLockType.None;
        int playerRankLevel = _playerEntity.GetCurrentRankLevel();
        int minRankLevel = GetMinRankLevelForCups();
        int tournamentLevelLock = -1;

        // Squad tournaments keep -1 here, so the rank check against the tournament level never
        // locks them.
        if(IsPlayerTournament(tournamentId))
            tournamentLevelLock = GetTournamentUnlockLevel(tournamentId);

        // Example: rank 3 with cup minimum 5 gives LowLevelCups even if the player also lacks a
        // squad.
        if (playerRankLevel < minRankLevel)
            lockType = TournamentLockType.LowLevelCups;
        else if (playerRankLevel < tournamentLevelLock)
            lockType = TournamentLockType.LowLevelTournament;
        else if (!GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad() && !IsPlayerTournament(tournamentId))
            lockType = TournamentLockType.NotInSquad;

        return lockType;
    }

    public int GetTournamentUnlockLevel(TournamentId tournamentId)
    {
        int tournamentUnlockLevel = -1;

        // Balance entries are matched by the enum value's string form; with no match the result is
        // -1, which any rank meets.
        TournamentsBalanceData tournamentsBalance = _staticData.GetTournamentsData().ToList().Find(top => top.id == $"{tournamentId}");
        if (tournamentsBalance != null)
            tournamentUnlockLevel = tournamentsBalance.unlockLevel;

        return tournamentUnlockLevel;
    }

    public int GetMinRankLevelForCups()
    {
        // LINQ Min throws InvalidOperationException if the ratings data is empty.
        int minRankLevelForCups = _staticData.GetRatingsData().Min(top => top.unlockLevel);
        return minRankLevelForCups;
    }

    public bool IsTournamentExist(TournamentId tournamentId)
    {
        // Existence is judged only by a league group saved in Prefs, not by the in-memory cache.
        return(Prefs.GetLeagueGroup(tournamentId) != null);
    }

    public LeagueCupType GetLeagueCupType(TournamentId tournamentId)
    {
        // Starts from the cup type of the player's league for their current skill rating; a saved
        // group's own league overrides it.
        LeagueCupType leagueCupType = Utils.GetCupLeagueTypeById(GetLeagueId());
        LeagueGroupData groupData = Prefs.GetLeagueGroup(tournamentId);

        if (groupData == null)
            return leagueCupType;

        leagueCupType = Utils.GetCupLeagueTypeById(groupData.leagueId);
        return leagueCupType;
    }

    public bool IsPlayerTournament(TournamentId tournamentId)
    {
        bool isPlayerCup = tournamentId == TournamentId.PLAYER_DAY_TOURNAMENT ||
                           tournamentId == TournamentId.PLAYER_MONTH_TOURNAMENT ||
                           tournamentId == TournamentId.PLAYER_WEEK_TOURNAMENT;
        return isPlayerCup;
    }

    public LeagueId GetLeagueId(int? skillRating = null, bool isPlayerLeague = true)
    {
        LeagueId leagueId = LeagueId.league_wood_player;
        List<LeaguesBalanceData> list = _staticData.GetLeaguesData().ToList();

        // The rating comes from the argument if given, else from the player entity, else 1.
        if (isPlayerLeague)
            skillRating = skillRating.HasValue ? skillRating.Value : _playerEntity.GetData() != null ? _playerEntity.GetData().skillRating : 1;
        else
        {
            // Squad ratings come from the lobby's current squad data; with no squad data the
            // rating is 1.
            SquadData mySquadData = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data;
            skillRating = skillRating.HasValue ? skillRating.Value : mySquadData != null ? mySquadData.skillRating : 1;
        }

        // FindLast takes the last matching entry, so with balance data ordered by ascending
        // minRating this picks the highest threshold reached. Example: thresholds 0, 100, 200 and
        // rating 150 give the 100 entry. Entries are also filtered by "player" or "squad" in their
        // id.
        LeaguesBalanceData balanceData =
            list.FindLast(lData => skillRating.HasValue && lData.minRating <= skillRating && lData.id.Contains(isPlayerLeague ? "player" : "squad"));

        if (balanceData != null)
        {
            leagueId = Utils.ParseEnum<LeagueId>(balanceData.id, leagueId);
        }
        else
        {
            // On no match the wood player league is returned, even when a squad league was
            // requested.
            UnityEngine.Debug.LogErrorFormat("GetLeagueId. Error: no leagueBalanceData for skillRating: {0}. isPlayerLeague: {1}", skillRating, isPlayerLeague);
        }

        return leagueId;
    }

    /// <summary>
    /// Resolves the rating and picks the last matching entry the same way as GetLeagueId, but from
    /// sub-league balance data.
    /// </summary>
    public SubLeagueId GetSubLeagueId(int? skillRating = null, bool isPlayerLeague = true)
    {
        SubLeagueId subLeagueId = SubLeagueId.league_wood_player_1;
        List<SubLeaguesBalanceData> list = _staticData.GetSubLeaguesData().ToList();

        if (isPlayerLeague)
            skillRating = skillRating.HasValue ? skillRating.Value : _playerEntity.GetData() != null ? _playerEntity.GetData().skillRating : 1;
        else
        {
            SquadData mySquadData = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data;
            skillRating = skillRating.HasValue ? skillRating.Value : mySquadData != null ? mySquadData.skillRating : 1;
        }

        SubLeaguesBalanceData balanceData =
            list.FindLast(lData => skillRating.HasValue && lData.minRating <= skillRating && lData.id.Contains(isPlayerLeague ? "player" : "squad"));

        if (balanceData != null)
        {
            subLeagueId = Utils.ParseEnum<SubLeagueId>(balanceData.id, subLeagueId);
        }
        else
        {
            // On no match the first wood player sub-league is returned.
            UnityEngine.Debug.LogErrorFormat("GetSubLeagueId. Error: no subLeagueBalanceData for skillRating: {0}. isPlayerLeague: {1}", skillRating, isPlayerLeague);
        }

        return subLeagueId;
    }

    /// <summary>
    /// Clears the cache, queue and qualification list and detaches the network handlers, so after
    /// Dispose server responses no longer reach this model.
    /// </summary>
    private void Reset()
    {
        if(_tournamentsDataList != null)
            _tournamentsDataList.Clear();

        if(_tournamentReceiveQueue != null)
            _tournamentReceiveQueue.Clear();

        if(_waitForQualificationTournamentsList != null)
            _waitForQualificationTournamentsList.Clear();

        _isWaitingDataFromServer = false;

        if (_networkProvider != null)
        {
            _networkProvider.EventsAgregator.GetPlayerGroupEvent.ResponseSuccess -= OnGetPlayerGroup;
            _networkProvider.EventsAgregator.GetSquadGroupEvent.ResponseSuccess -= OnGetSquadGroup;

            _networkProvider.EventsAgregator.GetPlayerGroupEvent.ResponseError -= OnGetGroupErrorHandle;
            _networkProvider.EventsAgregator.GetSquadGroupEvent.ResponseError -= OnGetGroupErrorHandle;
        }
    }

    /// <summary>
    /// The week, month and day answers share one rule: a result without group data marks the
    /// tournament as awaiting qualification. Data with a group is passed on only if that tournament
    /// was marked, and the mark is then removed. Every other case raises the event with null.
    /// </summary>
    private void AnswerWeekTournamentData(TournamentData weekTournamentData)
    {
        TournamentData tournamentData = null;

        if (weekTournamentData == null || weekTournamentData != null && weekTournamentData.groupData == null)
        {
            if(!_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_WEEK_TOURNAMENT))
                _waitForQualificationTournamentsList.Add(TournamentId.PLAYER_WEEK_TOURNAMENT);
        }
        else if (weekTournamentData != null && weekTournamentData.groupData != null)
        {
            if (_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_WEEK_TOURNAMENT))
            {
                tournamentData = weekTournamentData;
                _waitForQualificationTournamentsList.Remove(tournamentData.tournamentId);
            }
        }

        ActionTournamentIdCallback(tournamentData);
    }

    private void AnswerMonthTournamentData(TournamentData monthTournamentData)
    {
        TournamentData tournamentData = null;

        if (monthTournamentData == null || monthTournamentData != null && monthTournamentData.groupData == null)
        {
            if(!_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_MONTH_TOURNAMENT))
                _waitForQualificationTournamentsList.Add(TournamentId.PLAYER_MONTH_TOURNAMENT);
        }
        else if (monthTournamentData != null && monthTournamentData.groupData != null)
        {
            if (_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_MONTH_TOURNAMENT))
            {
                tournamentData = monthTournamentData;
                _waitForQualificationTournamentsList.Remove(tournamentData.tournamentId);
            }
        }

        ActionTournamentIdCallback(tournamentData);
    }

    private void AnswerDayTournamentData(TournamentData dayTournamentData)
    {
        TournamentData tournamentData = null;

        if (dayTournamentData == null || dayTournamentData != null && dayTournamentData.groupData == null)
        {
            if (!_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_DAY_TOURNAMENT))
                _waitForQualificationTournamentsList.Add(TournamentId.PLAYER_DAY_TOURNAMENT);
        }
        else if (dayTournamentData != null && dayTournamentData.groupData != null)
        {
            if (_waitForQualificationTournamentsList.Contains(TournamentId.PLAYER_DAY_TOURNAMENT))
            {
                tournamentData = dayTournamentData;
                _waitForQualificationTournamentsList.Remove(tournamentData.tournamentId);
            }
        }

        ActionTournamentIdCallback(tournamentData);
    }

    /// <summary>
    /// Takes one queued request and re-enters ReceiveTournamentData. That call may queue it again
    /// if a wait is still pending. A cache hit continues the drain recursively.
    /// </summary>
    private void CheckDataRequestsQueue()
    {
        if (_tournamentReceiveQueue.Count > 0)
        {
            var request = _tournamentReceiveQueue[0];
            _tournamentReceiveQueue.RemoveAt(0);
            ReceiveTournamentData(request.tournamentId, request.isActual, request.resultCallback);
        }
    }

    /// <summary>
    /// Unsubscribes so the handler runs once per chat stop, then releases the requests held back by
    /// the chat.
    /// </summary>
    private void OnPublicChatStopped()
    {
        _isWaitingPublicChatStop = false;
        GameEnvironment.Instance.Chat.ActionPublicChatStopped -= OnPublicChatStopped;
        CheckDataRequestsQueue();
    }

    private int GetPlayerScore(TournamentId tournamentId, string playerId)
    {
        int placeScore = -1;
        TournamentData leagueData = _tournamentsDataList.Find(t => t.tournamentId == tournamentId);
        if (leagueData != null)
        {
            // The top list may be null; a missing list or a missing player leaves the score at -1.
            TopPlayerData topPlayer = leagueData.topPlayersList?.Find(p => p.accountId == playerId);
            if (topPlayer != null)
            {
                placeScore = topPlayer.score;
            }
        }
        return placeScore;
    }

    private void GetPlayerPlace(TournamentId tournamentId, Action<int> callbackPlace = null)
    {
        TournamentData leagueData = _tournamentsDataList.Find(t => t.tournamentId == tournamentId);
        if (leagueData == null)
        {
            // On a cache miss, actual data is fetched and the place is computed from the response.
            // A null response gives -1.
            ReceiveTournamentData(tournamentId, true, tData =>
            {
                callbackPlace?.Invoke(GetPlayerPlaceFromTournament(tData));
            });
        }
        else
        {
            callbackPlace?.Invoke(GetPlayerPlaceFromTournament(leagueData));
        }
    }

    private int GetPlayerPlaceFromTournament(TournamentData tournamentData)
    {
        int place = -1;
        string playerId = _playerEntity.GetData().id;
        if (tournamentData != null)
        {
            // Places are 1-based positions in the score-sorted list; for example, index 0 is place
            // 1. A player who is absent, or a list that is null, gives -1.
            int indexPlace = tournamentData.topPlayersList?.FindIndex(f => f.accountId == playerId) ?? -1;
            if (indexPlace >= 0)
            {
                place = indexPlace + 1;
            }
        }
        return place;
    }

    private void GetSquadPlace(TournamentId tournamentId, Action<int> callbackPlace = null)
    {
        TournamentData leagueData = _tournamentsDataList.Find(t => t.tournamentId == tournamentId);
        if (leagueData == null)
        {
            ReceiveTournamentData(tournamentId, true, tData =>
            {
                callbackPlace?.Invoke(GetSquadPlaceFromTournament(tData));
            });
        }
        else
        {
            callbackPlace?.Invoke(GetSquadPlaceFromTournament(leagueData));
        }
    }

    private int GetSquadPlaceFromTournament(TournamentData tournamentData)
    {
        int place = -1;
        // With no squad the id is empty and is matched against squad ids as such.
        string squadId = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad() ? GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data.id : string.Empty;
        if (tournamentData != null)
        {
            int indexPlace = tournamentData.topSquadsList?.FindIndex(f => f.squadId == squadId) ?? -1;
            if (indexPlace >= 0)
            {
                place = indexPlace + 1;
            }
        }

        return place;
    }

    private void OnGetPlayerGroup(LeagueGroupData leagueGroupData, List<TopPlayerData> playersTopDataList)
    {
        TournamentData requestTournamentData = null;
        // The expiry is computed from the current time plus the delay that ReceiveTournamentData
        // set for this request.
        float playerExpireTimestamp = UnityEngine.Time.realtimeSinceStartup + _delayTimeReceiveTournamentData;

        // A missing group or top list is still cached until expiry, so repeated requests don't
        // refetch at once. The caller receives null.
        if (leagueGroupData == null || playersTopDataList == null)
        {
            _tournamentsDataList.Add(new TournamentData(_waitReceiveTournamentId, _waitReceiveIsActualTournament,playerExpireTimestamp));
            _actionReceiveTournament?.Invoke(null);
        }
        else
        {
            // Only actual-tournament groups are saved to Prefs, which GetTournamentTime,
            // IsTournamentExist and GetLeagueCupType read.
            if(_waitReceiveIsActualTournament)
                Prefs.SaveLeagueGroup(leagueGroupData);

            // Players are sorted by descending score here, which makes list indexes equal to
            // places.
            requestTournamentData = new TournamentData(_waitReceiveTournamentId, leagueGroupData, _waitReceiveIsActualTournament, true,playerExpireTimestamp,
                playersTopDataList.OrderByDescending(x => x.score).ToList());
            _tournamentsDataList.Add(requestTournamentData);

            _actionReceiveTournament?.Invoke(requestTournamentData);
            ActionUpdateTournamentsData(requestTournamentData);
        }

        // Cleared only after the callbacks run, so requests they make are queued and served next
        // by the drain below.
        _isWaitingDataFromServer = false;
        CheckDataRequestsQueue();
    }

    /// <summary>
    /// Mirrors OnGetPlayerGroup for squads: it builds the entry with the squad flag and sorts
    /// squads by descending score.
    /// </summary>
    private void OnGetSquadGroup(LeagueGroupData leagueGroupData, List<TopSquadData> squadsTopDataList)
    {
        TournamentData requestTournamentData = null;
        float squadExpireTimestamp = UnityEngine.Time.realtimeSinceStartup + _delayTimeReceiveTournamentData;

        if (leagueGroupData == null || squadsTopDataList == null)
        {
            _tournamentsDataList.Add(new TournamentData(_waitReceiveTournamentId, _waitReceiveIsActualTournament,squadExpireTimestamp));
            _actionReceiveTournament?.Invoke(null);
        }
        else
        {
            if(_waitReceiveIsActualTournament)
                Prefs.SaveLeagueGroup(leagueGroupData);

            requestTournamentData = new TournamentData(_waitReceiveTournamentId, leagueGroupData, _waitReceiveIsActualTournament, false,squadExpireTimestamp,
                squadsTopDataList.OrderByDescending(x => x.score).ToList());
            _tournamentsDataList.Add(requestTournamentData);

            _actionReceiveTournament?.Invoke(requestTournamentData);
            ActionUpdateTournamentsData(requestTournamentData);
        }

        _isWaitingDataFromServer = false;
        CheckDataRequestsQueue();
    }

    /// <summary>
    /// Clears the pending flag so queued requests can move on after a failed group request.
    /// </summary>
    private void OnGetGroupErrorHandle(int errorCode, IResponse response)
    {
        _isWaitingDataFromServer = false;
        CheckDataRequestsQueue();
    }
}
