/*
 * Holds the client-side state of the player's squad for the lobby: membership, a squad being
 * viewed, recommendations, emblems, name, slogan, capacity and join requests. Most actions first
 * validate locally and charge through PlayerLobbyModel. They then attach a one-shot handler to the
 * matching network response event and send the request; the handler detaches itself, updates local
 * data and raises an Action callback. The constructor attaches lasting handlers for server pushes,
 * and Reset detaches them. The player's own squad lives in _currentSquad and any other viewed
 * squad in _currentSquadShow, and RequestGetSquad decides which one a GetSquad response fills.
 * Membership itself is read from the player entity's squad id, not from _currentSquad.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SquadLobbyModel
{
    /// <summary>
    /// Rank string identifying the squad's creator among member records; SetupSquadLobbyData uses
    /// it to find commanderUID.
    /// </summary>
    private const string RANK_CREATOR = "master";

    /// <summary>
    /// These callbacks are public fields rather than events, so holders can reassign them; each
    /// starts as an empty delegate, so invoking it with no listener is harmless.
    /// </summary>
    public Action ActionSuccseccCreateSquad = () => { };
    public Action ActionNameSquadAlreadyExist = () => { };
    public Action<SquadData> ActionSuccseccFindSquad = (SquadData a) => { };
    public Action ActionSquadNotFound = () => { };

    public Action ActionUpdateRecommendedSquad = () => { };

    public Action<SquadLobbyData> ActionKickPlayerSquad = (SquadLobbyData a) => { };
    public Action<string> ActionBuyEmblem = (string a) => { };
    public Action<string> ActionSetEmblem = (string a) => { };
    public Action<string> ActionSetOffEmblem = (string a) => { };
    public Action<int, int> ActionIncreaseSquadCapacity = (int a, int b) => { };

    public Action<string> ActionUpdateNameSquad = (string a) => { };
    public Action<string> ActionUpdateSloganSquad = (string a) => { };
    public Action<SquadLobbyData> ActionUpdatePlayerSquad = (SquadLobbyData a) => { };
    public Action<SquadLobbyData> ActionShowAnotherSquad = (SquadLobbyData a) => { };

    /// <summary>
    /// The events likewise start with an empty handler so they can be raised without a null check.
    /// </summary>
    public event Action<int, List<RoomsSquad>> ActionStartSquadBattle = (int a, List<RoomsSquad> b) => { };
    public event Action<List<SquadJoinRequestData>> ActionGetSquadJoinRequests = (List<SquadJoinRequestData> a) => { };
    public event Action<string> ActionDeclineJoinRequest = (string a) => { };
    public event Action<string> ActionRemoveJoinRequest = (string a) => { };
    public event Action ActionDeclineAllJoinRequests = () => { };
    public event Action<bool> ActionRespondSquadJoinRequest = (bool a) => { };
    public event Action ActionNotifyJoinSquadRequest = () => { };
    public event Action ActionJoinSquad = () => { };
    public event Action ActionLeaveSquad = () => { };
    public event Action ActionKickSquad = () => { };


    // данные игрока
    private SquadLobbyData _currentSquad = new SquadLobbyData();
    // данные показываемого отряда
    private SquadLobbyData _currentSquadShow = new SquadLobbyData();
    // рекомендуемые отряды
    private List<RecommendedSquadData> _recommendedSquads = new List<RecommendedSquadData>();
    // идентифифкатор вступаемого в сервере
    private string _joinSquadId = string.Empty;
    // новое имя отряда
    private string _newNameSquad = string.Empty;
    // новый слоган отряда
    private string _newSloganSquad = string.Empty;
    // данные о кикаемом игроке из сквада
    private SquadUserData _kickPlayerData = new SquadUserData();

    // для показа сквада
    private bool _isGetRecommended = false;
    /// <summary>
    /// Set when an answer to the player's join application arrives outside the lobby scene;
    /// CheckLobbyStart replays the stored answer and clears the flag.
    /// </summary>
    private bool _isShowSquadJoinRequestRespond;
    private bool _lastSquadJoinRequestRespond;
    /// <summary>
    /// Set by BuyIconSquad and read by SuccseccBuyIconSquad to decide whether to apply the emblem
    /// right after it is bought.
    /// </summary>
    private bool _isSetupEmblemOnSuccessBuy;

    #region INTERFACE

    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;

    /// <summary>
    /// Handlers attached here stay for the model's lifetime because the server can push these
    /// events at any time. A player without a squad id gets suggestions requested straight away.
    /// </summary>
    public SquadLobbyModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData, PlayerLobbyModel playerLobbyModel)
    {
        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _playerLobbyModel = playerLobbyModel;

        _networkProvider.EventsAgregator.SquadEmblemChangedEvent.ResponseSuccess += OnSuccseccSetEmblem;
        _networkProvider.EventsAgregator.CheckSquadJoinRequestEvent.ResponseSuccess += OnCheckSquadJoinRequest;
        _networkProvider.EventsAgregator.RespondToSquadJoinRequestEvent.ResponseSuccess += OnRespondSquadJoinRequest;
        _networkProvider.EventsAgregator.NotifyJoinSquadRequestEvent.ResponseSuccess += OnNotifyJoinSquadRequest;
        _networkProvider.EventsAgregator.KickYouFromSquadsEvent.ResponseSuccess += OnKickMeSquad;

        // предложенные отряды
        if (IsHaveSquad() == false)
        {
            SuggestSquads();
        }
    }

    /// <summary>
    /// Detaches the lasting push handlers plus the slogan, suggestion and find handlers. It then
    /// drops both squad objects; OnGetMySquad recreates _currentSquad if own-squad data arrives
    /// later.
    /// </summary>
    public void Reset()
    {
        _networkProvider.EventsAgregator.SquadEmblemChangedEvent.ResponseSuccess -= OnSuccseccSetEmblem;
        _networkProvider.EventsAgregator.CheckSquadJoinRequestEvent.ResponseSuccess -= OnCheckSquadJoinRequest;
        _networkProvider.EventsAgregator.RespondToSquadJoinRequestEvent.ResponseSuccess -= OnRespondSquadJoinRequest;
        _networkProvider.EventsAgregator.NotifyJoinSquadRequestEvent.ResponseSuccess -= OnNotifyJoinSquadRequest;
        _networkProvider.EventsAgregator.KickYouFromSquadsEvent.ResponseSuccess -= OnKickMeSquad;
        _networkProvider.EventsAgregator.UpdateSquadInfoEvent.ResponseSuccess -= OnSuccsessChangeSloganSquad;
        _networkProvider.EventsAgregator.SuggestSquadsEvent.ResponseSuccess -= OnSuccsessSuggestSquad;
        _networkProvider.EventsAgregator.FindSquadEvent.ResponseSuccess -= OnSuccseccFindSquad;

        _currentSquad = null;
        _currentSquadShow = null;
    }

    /// <summary>
    /// Refreshes the player's squad on entering the lobby and then shows any join answer that was
    /// deferred by OnRespondSquadJoinRequest.
    /// </summary>
    public void CheckLobbyStart()
    {
        RequestMySquad();

        if (_isShowSquadJoinRequestRespond)
        {
            _isShowSquadJoinRequestRespond = false;
            NotifyActionSquadJoinRequestRespond(_lastSquadJoinRequestRespond);
        }
    }

    public string GetMySquadId()
    {
        return _playerEntity.GetData().squad;
    }

    /// <summary>
    /// True only when the player has a squad id, _currentSquad exists and its commanderUID, filled
    /// from the creator-rank member, equals the player's id.
    /// </summary>
    public bool IsCommanderSquad()
    {
        return IsHaveSquad() && _currentSquad != null &&
            _currentSquad.commanderUID.Equals(_playerEntity.GetData().id);
    }

    /// <summary>
    /// Returns the live list, which is cleared and refilled on each suggestion response.
    /// </summary>
    public List<RecommendedSquadData> GetRecommendedSquads()
    {
        return _recommendedSquads;
    }

    public void StartSquadBattle()
    {
        // The request is sent only while the lobby room is active; the response handler detaches
        // itself in SuccsessGetSquadBattles.
        if (GameEnvironment.Instance.NetProvider.IsLobbyRoomActive() == true)
        {
            _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess += SuccsessGetSquadBattles;
            _networkProvider.GetSquadBattles();
        }
    }

    public void SuccsessGetSquadBattles(int result, List<RoomsSquad> rooms)
    {
        _networkProvider.EventsAgregator.GetSquadBattlesEvent.ResponseSuccess -= SuccsessGetSquadBattles;
        ActionStartSquadBattle(result, rooms);
    }

    public void RequestMySquad()
    {
        // No squad id means nothing to fetch.
        if (string.IsNullOrEmpty(_playerEntity.GetData().squad) == true)
        {
            return;
        }

        RequestGetSquad(_playerEntity.GetData().squad);
    }

    /// <summary>
    /// The order matters. The player must not already be in a squad and the name must be valid,
    /// otherwise ActionWrongSquadName fires. The create price is then debited in real currency
    /// before the request goes out, and a failed debit stops here. isSuccesDebit is overwritten by
    /// DebitReal, so its starting value has no effect.
    /// </summary>
    public void CreateSquad(string name, string type = "open")
    {
        if (IsHaveSquad() == true)
        {
            return;
        }

        if (IsCorrectNameSquad(name) == false)
        {
            GameEnvironment.Instance.ActionWrongSquadName();
            return;
        }

        // платим
        bool isSuccesDebit = true;
        _playerLobbyModel.DebitReal(_staticData.GetSettings().squad.createPrice, AnalyticsItemType.purchaseSquad,
            "squadCreate", ref isSuccesDebit);
        if (isSuccesDebit == false)
        {
            return;
        }

        _networkProvider.EventsAgregator.CreateSquadEvent.ResponseSuccess += OnSuccessCreateSquad;
        _networkProvider.СreateSquad(name, type);
    }

    /// <summary>
    /// With isJustCreatedSquad (the default), the server already has the player in the new squad,
    /// so only the id is saved and data fetched. Otherwise a join request is sent, and the id waits
    /// in _joinSquadId until OnSuccsessJoinSquad.
    /// </summary>
    public void JoinSquad(string idSquad, bool isJustCreatedSquad = true)
    {
        if (IsHaveSquad() == true)
        {
            Debug.LogErrorFormat("SquadLobbyModel->JoinSquad. Error: player already in squad.");
            return;
        }

        // вступление в только что созданный отряд, сервер об этом знает, просто сохраняем идентификатор отряда
        if (isJustCreatedSquad == true)
        {
            // сохраняем себе в данные
            GameEnvironment.Instance.Player.SetSquad(idSquad, true);
            // запрос данных на сервер
            RequestMySquad();
        }
        else
        {
            // вступленние в существующий отряд
            _joinSquadId = idSquad;
            _networkProvider.EventsAgregator.JoinSquadEvent.ResponseSuccess += OnSuccsessJoinSquad;
            _networkProvider.JoinSquad(idSquad);
        }
    }

    /// <summary>
    /// Membership is any non-empty squad id in the player data.
    /// </summary>
    public bool IsHaveSquad()
    {
        return string.IsNullOrEmpty(_playerEntity.GetData().squad) == false;
    }

    /// <summary>
    /// Local data is cleared only once the server confirms, in SuccsessLeaveSquad.
    /// </summary>
    public void LeaveSquad()
    {
        if (IsHaveSquad() == true)
        {
            _networkProvider.EventsAgregator.LeaveSquadEvent.ResponseSuccess += SuccsessLeaveSquad;
            _networkProvider.LeaveSquad();
        }
    }

    /// <summary>
    /// Resets own squad data, clears the squad id and squad messages, and tells listeners there is
    /// no squad with a null. It then requests suggestions because the player is now squadless.
    /// </summary>
    public void ClearSquad()
    {
        _currentSquad = new SquadLobbyData();

        _playerEntity.GetData().SetSquadNone();
        GameEnvironment.Instance.Squad.ClearSquadMessages();
        ActionUpdatePlayerSquad(null);

        SuggestSquads();
    }

    /// <summary>
    /// Поиск отряда по имени
    /// </summary>
    /// <param name="name"></param>
    public void FindSquad(string name)
    {
        // Invalid names are dropped silently here, with no wrong-name callback.
        if (IsCorrectNameSquad(name) == false)
        {
            return;
        }

        _networkProvider.EventsAgregator.FindSquadEvent.ResponseSuccess += OnSuccseccFindSquad;
        _networkProvider.FindSquad(name);
    }

    /// <summary>
    /// Запрос данных по идентификатору отряда для показа
    /// </summary>
    /// <param name="idSquad"></param>
    /// <param name="isShowRecommended"></param>
    public void ShowSquad(string idSquad, bool isShowRecommended = false)
    {
        // The flag is read only by OnGetShowSquad; when idSquad is the player's own squad the
        // response goes to OnGetMySquad instead.
        _isGetRecommended = isShowRecommended;
        RequestGetSquad(idSquad);
    }

    /// <summary>
    /// Requires a squad and an emblem the squad does not own yet. Both prices are checked in turn:
    /// with realPrice 0 and moneyPrice 200 only money is debited, and with both above zero both are
    /// charged. Any failed debit returns before the request is sent.
    /// </summary>
    public void BuyIconSquad(string idIcon, bool isSetupOnSuccess = false)
    {
        if (IsHaveSquad() == false)
        {
            return;
        }

        if (_currentSquad.data.avatars.Exists(f => f.id == idIcon) == true)
        {
            return;
        }

        // получаем данные об иконке
        EmblemsBalanceData data = _staticData.GetEmblemDataById(idIcon);
        if (data == null)
        {
            Debug.LogErrorFormat("Icon [{0}] not found in data", idIcon);
            return;
        }

        // платим
        EmblemsBalanceData emblemData = GameEnvironment.Instance.StaticData.GetEmblemDataById(idIcon);
        int price = 0;
        if (emblemData.realPrice > 0)
        {
            price = emblemData.realPrice;
            bool isSuccesDebit = true;
            _playerLobbyModel.DebitReal(emblemData.realPrice, AnalyticsItemType.purchaseInGame, idIcon, ref isSuccesDebit);
            if (isSuccesDebit == false)
            {
                return;
            }
        }

        if (emblemData.moneyPrice > 0)
        {
            price = emblemData.moneyPrice;
            bool isSuccesDebit = true;
            _playerLobbyModel.DebitMoney(emblemData.moneyPrice, AnalyticsItemType.purchaseInGame, idIcon, ref isSuccesDebit);
            if (isSuccesDebit == false)
            {
                return;
            }
        }

        // Stored before sending so the buy handler knows whether to follow up with SetEmblem.
        _isSetupEmblemOnSuccessBuy = isSetupOnSuccess;
        _networkProvider.EventsAgregator.BuyEmblemEvent.ResponseSuccess += SuccseccBuyIconSquad;
        _networkProvider.BuyEmblem(idIcon);
    }

    /// <summary>
    /// Only the commander may change the emblem, and choosing the current one does nothing. An
    /// emblem the squad lacks is bought with setup-on-success if the player has it unlocked and is
    /// ignored if locked. After the purchase, SuccseccBuyIconSquad calls back here, and the
    /// ownership check then passes because the emblem was added.
    /// </summary>
    public void SetEmblem(string idIcon)
    {
        if (string.IsNullOrEmpty(idIcon) == true)
        {
            Debug.LogError("ID emblem is empty");
            return;
        }

        if (IsHaveSquad() == false)
        {
            return;
        }

        if (IsCommanderSquad() == false)
        {
            return;
        }

        if (string.Equals(_currentSquad.data.avatar, idIcon) == true)
        {
            return;
        }

        // проверка на наличие иконки у отряда
        bool isGotEmblem = _currentSquad.data.avatars.Exists(f => f.id == idIcon);
        if (isGotEmblem == false)
        {
            if (_playerEntity.IsLockedContent(idIcon) == false)
            {
                BuyIconSquad(idIcon, true);
                return;
            }

            return;
        }

        // получаем данные об иконке
        EmblemsBalanceData data = _staticData.GetEmblemDataById(idIcon);
        if (data == null)
        {
            Debug.LogErrorFormat("Emblem [{0}] not found in data", idIcon);
            return;
        }

        // Listeners are told the old emblem is being switched off before the request; the new one
        // is applied by the lasting OnSuccseccSetEmblem handler, so no one-shot handler is
        // attached here.
        ActionSetOffEmblem(_currentSquad.data.avatar);
        _networkProvider.SetEmblem(idIcon);
    }

    /// <summary>
    /// Requires a valid name that differs from the current one and commander rights. The rename
    /// price is charged before sending, and the name is kept in _newNameSquad for
    /// SuccseccUpdateSquadName.
    /// </summary>
    public void UpdateSquadName(string name)
    {
        if (IsCorrectNameSquad(name) == false)
        {
            return;
        }

        if (string.Equals(name, _currentSquad.data.name) == true)
        {
            return;
        }

        if (IsCommanderSquad() == false)
        {
            return;
        }

        // платим
        bool isSuccesDebit = true;
        _playerLobbyModel.DebitReal(_staticData.GetSettings().squad.renamePrice, AnalyticsItemType.purchaseSquad,
            "squadNameChange", ref isSuccesDebit);
        if (isSuccesDebit == false)
        {
            return;
        }

        _newNameSquad = name;
        _networkProvider.EventsAgregator.UpdateSquadNameEvent.ResponseSuccess += SuccseccUpdateSquadName;
        _networkProvider.UpdateSquadName(name);
    }

    /// <summary>
    /// Capacity at or above the configured maximum stops before charging. No response handler is
    /// attached: the local capacity changes only when MessageIncreaseSquadCapacity is called. The
    /// achievement and analytics events are sent right after the request.
    /// </summary>
    public void IncreaseSquadCapacity()
    {
        if (IsHaveSquad() == false)
        {
            return;
        }

        // чтоб не отправлял бесполезные запросы, он и так проверит на сервере
        if (_currentSquad.data.capacity >= _staticData.GetSettings().squad.maxSize)
        {
            return;
        }

        // платим
        bool isSuccesDebit = true;
        _playerLobbyModel.DebitReal(_staticData.GetSettings().squad.increaseSizePrice, AnalyticsItemType.purchaseSquad,
            "squadIncrease", ref isSuccesDebit);
        if (isSuccesDebit == false)
        {
            return;
        }

        _networkProvider.IncreaseSquad();

        CustomEventDelegate.OnEvent(new CEAchievements()
        {
            AchievementEventType = AchievementEventType.EXTENDSQUAD
        });

        // The currency label is read after the debit: real if any base real remains, otherwise
        // money.
        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
            {
                { "increaseCapacity",
                    _playerEntity.GetData().resource_real > 0 ? AnalyticsResoucesCurrency.real : AnalyticsResoucesCurrency.money }
            },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    /// <summary>
    /// No local state changes; the squad's answer later arrives through
    /// RespondToSquadJoinRequestEvent.
    /// </summary>
    public void ApplyToJoinSquad(string squadId)
    {
        _networkProvider.ApplyToJoinSquad(squadId);
    }

    public void GetSquadJoinRequests()
    {
        _networkProvider.EventsAgregator.GetSquadJoinRequestsEvent.ResponseSuccess += OnGetSquadJoinRequests;
        _networkProvider.GetSquadJoinRequests();
    }

    /// <summary>
    /// The request is removed from listeners' lists at once, without waiting for the server.
    /// </summary>
    public void AcceptJoinRequest(string UID)
    {
        _networkProvider.AcceptSquadJoin(UID);

        ActionRemoveJoinRequest(UID);
    }

    public void DeclineJoinRequest(string UID)
    {
        _networkProvider.DeclineSquadJoin(UID);

        ActionRemoveJoinRequest(UID);
    }

    /// <summary>
    /// Charges the closed-type price in real currency, then asks the server to make the squad
    /// closed.
    /// </summary>
    public void BuyCloseSquadType()
    {
        if (IsHaveSquad() == false)
        {
            return;
        }

        // платим
        bool isSuccesDebit = true;
        _playerLobbyModel.DebitReal(_staticData.GetSettings().squad.closedTypePrice, AnalyticsItemType.purchaseSquad,
            "squadCloseType", ref isSuccesDebit);
        if (isSuccesDebit == false)
        {
            return;
        }

        _networkProvider.UpdateSquadType("closed");
    }

    /// <summary>
    /// Flips between the two types: "open" becomes "closed" and any other value becomes "open". No
    /// charge is made and the local type is not updated here.
    /// </summary>
    public void ChangeSquadType()
    {
        string type = _currentSquad.data.type.Equals("open") ? "closed" : "open";

        _networkProvider.UpdateSquadType(type);
    }

    public void DeclineAllJoinRequests()
    {
        _networkProvider.DeclineAllSquadJoin();
        ActionDeclineAllJoinRequests();
    }

    /// <summary>
    /// Adds the configured step to the local capacity, e.g. 20 plus a step of 5 gives 25, then
    /// reports the member count and the new capacity.
    /// </summary>
    public void MessageIncreaseSquadCapacity()
    {
        _currentSquad.data.capacity += _staticData.GetSettings().squad.increaseSizeAmount;
        ActionIncreaseSquadCapacity(_currentSquad.countMembers, _currentSquad.data.capacity);
    }

    /// <summary>
    /// isOnlyShow reads the viewed squad instead of the player's own.
    /// </summary>
    public int GetCapacity(bool isOnlyShow = false)
    {
        return isOnlyShow ? _currentSquadShow.data.capacity : _currentSquad.data.capacity;
    }

    public int GetCountPlayers(bool isOnlyShow = false)
    {
        return isOnlyShow ? _currentSquadShow.countMembers : _currentSquad.countMembers;
    }

    public SquadLobbyData GetMySquadLobbyData()
    {
        return _currentSquad;
    }

    public string GetMySquadName()
    {
        // Returns an empty name while own-squad data has not been loaded.
        return _currentSquad.data == null ? string.Empty : _currentSquad.data.name;
    }

    /// <summary>
    /// Сменить слоган
    /// </summary>
    /// <param name="slogan"></param>
    public void ChangeSloganSquad(string slogan)
    {
        // Requires membership, commander rights and a slogan passing the checker with bounds 3 and
        // 50; a bad slogan raises ActionWrongSquadSlogan.
        if (IsHaveSquad() == false)
        {
            return;
        }

        if (IsCommanderSquad() == false)
        {
            return;
        }

        if (IsCorrectSlogan(slogan) == false)
        {
            GameEnvironment.Instance.ActionWrongSquadSlogan();
            return;
        }

        _newSloganSquad = slogan;
        _networkProvider.UpdateSquadInfo(slogan);
        _networkProvider.EventsAgregator.UpdateSquadInfoEvent.ResponseSuccess += OnSuccsessChangeSloganSquad;
    }

    /// <summary>
    /// Кик из отряда выбранного игрока по идентификатору
    /// </summary>
    /// <param name="uuid"></param>
    public void KickPlayerSquad(string uuid)
    {
        // The commander cannot kick themselves, and the target must be in the loaded member list.
        // That record is kept in _kickPlayerData so the success handler can remove the same
        // object.
        if (IsHaveSquad() == false)
        {
            return;
        }

        if (IsCommanderSquad() == false)
        {
            return;
        }

        if (string.Equals(uuid, _playerEntity.GetData().id) == true)
        {
            return;
        }

        _kickPlayerData = _currentSquad.dataUsers.Find(f => f.uid == uuid);
        if (_kickPlayerData == null)
        {
            Debug.LogErrorFormat("Player [{0}] not found in squad", uuid);
            return;
        }

        _networkProvider.EventsAgregator.KickSquadEvent.ResponseSuccess += SuccsessKickPlayerSquad;
        _networkProvider.KickSquad(uuid);
    }

    /// <summary>
    /// The result code is not inspected. The member is removed locally and both the server-side
    /// member count and the list count drop by one, so they stay aligned with dataUsers.
    /// </summary>
    public void SuccsessKickPlayerSquad(int result)
    {
        _networkProvider.EventsAgregator.KickSquadEvent.ResponseSuccess -= SuccsessKickPlayerSquad;
        // локально удаляем данные
        _currentSquad.dataUsers.Remove(_kickPlayerData);
        _currentSquad.data.members--;
        _currentSquad.countMembers--;

        _kickPlayerData = null;

        ActionKickPlayerSquad(_currentSquad);

        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { "kickSquad", null } },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    #endregion

    #region PRIVATE

    /// <summary>
    /// An empty slogan is logged but still applied. The slogan is stored in the squad's description
    /// field, and the pending value is cleared after listeners are told.
    /// </summary>
    private void OnSuccsessChangeSloganSquad(int result)
    {
        _networkProvider.EventsAgregator.UpdateSquadInfoEvent.ResponseSuccess -= OnSuccsessChangeSloganSquad;

        if (string.IsNullOrEmpty(_newSloganSquad) == true)
        {
            Debug.LogError("New slogan is empty");
        }

        _currentSquad.data.description = _newSloganSquad;

        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { "changeSlogan", null } },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);

        ActionUpdateSloganSquad(_newSloganSquad);
        _newSloganSquad = string.Empty;
    }

    private void SuggestSquads()
    {
        _networkProvider.EventsAgregator.SuggestSquadsEvent.ResponseSuccess += OnSuccsessSuggestSquad;
        _networkProvider.SuggestSquad();
    }

    /// <summary>
    /// Copies each entry into a new object instead of keeping the response's objects or list, after
    /// clearing the old entries.
    /// </summary>
    private void OnSuccsessSuggestSquad(int result, List<RecommendedSquadData> squads)
    {
        _recommendedSquads.Clear();

        foreach (RecommendedSquadData squad in squads)
        {
            _recommendedSquads.Add(new RecommendedSquadData()
            {
                id = squad.id,
                avatar = squad.avatar,
                capacity = squad.capacity,
                name = squad.name,
                members = squad.members,
                createdAt = squad.createdAt
            });
        }

        ActionUpdateRecommendedSquad();
    }

    /// <summary>
    /// Names are checked with a minimum of 3 and the configured maximum length.
    /// </summary>
    private bool IsCorrectNameSquad(string name)
    {
        return Utils.ValidationsName(name, 3, _staticData.GetSettings().squad.maxSquadNameLength);
    }

    private bool IsCorrectSlogan(string slogan)
    {
        return Utils.ValidationsSquadSlogan(slogan, 3, 50);
    }

    private void OnSuccessCreateSquad(int result, string idSquad)
    {
        _networkProvider.EventsAgregator.CreateSquadEvent.ResponseSuccess -= OnSuccessCreateSquad;

        // A result of 262 is handled as a taken name: ActionNameSquadAlreadyExist fires and the
        // player does not join.
        if (result == 262)
        {
            ActionNameSquadAlreadyExist();
            return;
        }

        // вступаем в только что созданный отряд
        JoinSquad(idSquad);

        // The currency label is read after the create price was debited.
        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
            {
                { "createSquad",
                    _playerEntity.GetData().resource_real > 0 ? AnalyticsResoucesCurrency.real : AnalyticsResoucesCurrency.money }
            },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    /// <summary>
    /// Also reached from NotifyActionSquadJoinRequestRespond when an application is accepted, with
    /// _joinSquadId set there. The squad id must be saved before RequestMySquad, which reads it
    /// from player data and would otherwise fetch nothing.
    /// </summary>
    private void OnSuccsessJoinSquad()
    {
        _networkProvider.EventsAgregator.JoinSquadEvent.ResponseSuccess -= OnSuccsessJoinSquad;

        _playerEntity.GetData().ClearSquadToJoin();
        GameEnvironment.Instance.Player.SetSquad(_joinSquadId, false);
        RequestMySquad();

        GameEnvironment.Instance.Squad.RestoreSquadMessagesFromServer();

        _joinSquadId = string.Empty;

        ActionJoinSquad();

        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { "joinSquad", null } },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    private void SuccsessLeaveSquad(int result)
    {
        _networkProvider.EventsAgregator.LeaveSquadEvent.ResponseSuccess -= SuccsessLeaveSquad;

        ClearSquad();

        ActionLeaveSquad();

        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { "leaveSquad", null } },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    /// <summary>
    /// Server push; runs through the same local cleanup as leaving.
    /// </summary>
    private void OnKickMeSquad()
    {
        ClearSquad();
        ActionKickSquad();
    }

    /// <summary>
    /// A null result means no squad matched the name.
    /// </summary>
    private void OnSuccseccFindSquad(int result, SquadData data)
    {
        _networkProvider.EventsAgregator.FindSquadEvent.ResponseSuccess -= OnSuccseccFindSquad;

        if (data == null)
        {
            ActionSquadNotFound();
            return;
        }

        ActionSuccseccFindSquad(data);
    }

    /// <summary>
    /// Запрос данных по идентификатору отряда
    /// </summary>
    private void RequestGetSquad(string usid)
    {
        // Both ShowSquad and RequestMySquad route through here.
        if (string.IsNullOrEmpty(usid) == true)
        {
            Debug.LogError("Id squad is empty");
            return;
        }

        // Routing: the player's own squad id fills _currentSquad through OnGetMySquad, and any
        // other id fills _currentSquadShow through OnGetShowSquad.
        if (IsHaveSquad() && GetMySquadId().Equals(usid))
        {
            _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess += OnGetMySquad;
            _networkProvider.GetSquad(usid);
        }
        else
        {
            _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess += OnGetShowSquad;
            _networkProvider.GetSquad(usid);
        }
    }

    /// <summary>
    /// A null result leaves existing data untouched. _currentSquad is recreated if Reset cleared
    /// it.
    /// </summary>
    private void OnGetMySquad(SquadData data, List<SquadUserData> users)
    {
        _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess -= OnGetMySquad;

        if (data == null)
        {
            return;
        }

        // если нету создаем
        if (_currentSquad == null)
        {
            _currentSquad = new SquadLobbyData();
        }

        SetupSquadLobbyData(_currentSquad, data, users);

        // если я создатель отряда, то запрашиваем список запросов
        if (_currentSquad.commanderUID.Equals(_playerEntity.GetData().id))
        {
            GetSquadJoinRequests();
        }

        // если я создатель и есть идентификатор записи на бой, записываю в сервер
        // выполняется всегда, потому что после свитча на отряд в запросе проверки идет создание записи на бой
        GameEnvironment.Instance.Squad.GetSquadBattlesToJoin();

        ActionUpdatePlayerSquad(_currentSquad);
    }

    private void OnGetShowSquad(SquadData data, List<SquadUserData> users)
    {
        _networkProvider.EventsAgregator.GetSquadEvent.ResponseSuccess -= OnGetShowSquad;

        // When the view came from ShowSquad with isShowRecommended, a missing squad also triggers
        // fresh suggestions.
        if (data == null)
        {
            ActionSquadNotFound();

            // предложить другие отряды
            if (_isGetRecommended)
            {
                SuggestSquads();
            }

            return;
        }

        SetupSquadLobbyData(_currentSquadShow, data, users);
        ActionShowAnotherSquad(_currentSquadShow);
    }

    /// <summary>
    /// Stores the lists by reference and counts members from the list. For example, three users
    /// with one ranked "master" give countMembers 3 and that user's uid as commanderUID; with no
    /// creator-rank member it is empty.
    /// </summary>
    private void SetupSquadLobbyData(SquadLobbyData lobbyData, SquadData squadData, List<SquadUserData> usersList)
    {
        lobbyData.data = squadData;
        lobbyData.dataUsers = usersList;
        lobbyData.countMembers = usersList.Count;

        SquadUserData squadUserData = usersList.Find(f => f != null && f.rank == RANK_CREATOR);
        lobbyData.commanderUID = squadUserData != null ? squadUserData.uid : string.Empty;
    }

    /// <summary>
    /// Adds the emblem to the squad's owned list and records analytics. A real price is labelled
    /// real or money by the remaining base real; a money price is labelled soft or hard by the
    /// remaining base money. When both prices are set, the money branch overwrites the label and
    /// value.
    /// </summary>
    private void SuccseccBuyIconSquad(string emblemId)
    {
        _networkProvider.EventsAgregator.BuyEmblemEvent.ResponseSuccess -= SuccseccBuyIconSquad;

        EmblemsBalanceData emblemData = _staticData.GetEmblemDataById(emblemId);
        if (emblemData == null)
        {
            Debug.LogErrorFormat("Emblem [{0}] not found in data", emblemId);
            return;
        }

        if (_currentSquad == null)
        {
            Debug.LogError("Player not have squad");
            return;
        }

        _currentSquad.data.AddEmblem(emblemData.id);
        ActionBuyEmblem(emblemData.id);

        AnalyticsResoucesCurrency currency = AnalyticsResoucesCurrency.notdefined;
        int value = 0;
        if (emblemData.realPrice > 0)
        {
            currency = _playerEntity.GetData().resource_real > 0 ? AnalyticsResoucesCurrency.real : AnalyticsResoucesCurrency.money;
            value = emblemData.realPrice;
        }
        if (emblemData.moneyPrice > 0)
        {
            currency = _playerEntity.GetData().resource_money > 0 ? AnalyticsResoucesCurrency.soft : AnalyticsResoucesCurrency.hard;
            value = emblemData.moneyPrice;
        }

        CEAnalytics cEAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.EmblemBought_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { emblemData.id, currency.ToString() } },
            EventValue = value
        };
        CustomEventDelegate.OnEvent(cEAnalytics);

        // Completes the SetEmblem call that started this purchase.
        if (_isSetupEmblemOnSuccessBuy == true)
        {
            SetEmblem(emblemId);
        }
    }

    /// <summary>
    /// Lasting push handler, so emblem changes made by anyone in the squad update local data.
    /// </summary>
    private void OnSuccseccSetEmblem(string idIcon)
    {
        if (_currentSquad == null)
        {
            return;
        }

        _currentSquad.data.avatar = idIcon;
        if (_currentSquad.data.avatars.Exists(f => f.id == idIcon) == false)
        {
            // добавляем в начало
            _currentSquad.data.AddEmblem(idIcon);
        }

        ActionSetEmblem(idIcon);
    }

    /// <summary>
    /// Only FAIL and SUCCESS clear the pending join application; other states keep it.
    /// </summary>
    private void OnCheckSquadJoinRequest(SquadJoinRequestState requestState)
    {
        switch (requestState)
        {
            case SquadJoinRequestState.FAIL:
            case SquadJoinRequestState.SUCCESS:
                _playerEntity.GetData().ClearSquadToJoin();
                break;
        }
    }

    /// <summary>
    /// The answer is shown only in the lobby scene; otherwise it is stored for CheckLobbyStart.
    /// </summary>
    private void OnRespondSquadJoinRequest(bool isAccept)
    {
        if (GameEnvironment.Instance.LobbyModel.IsLobbySceneActive())
        {
            NotifyActionSquadJoinRequestRespond(isAccept);
        }
        else
        {
            _isShowSquadJoinRequestRespond = true;
            _lastSquadJoinRequestRespond = isAccept;
        }
    }

    private void OnNotifyJoinSquadRequest()
    {
        GameEnvironment.Instance.AddNotice(TypeNotice.SquadRequest, Localization.CheckKey("TK_NEW_SQUAD_JOIN_REQUEST_DESC"), string.Empty);
        ActionNotifyJoinSquadRequest();
    }

    /// <summary>
    /// On acceptance the squad to join is taken from the first entry of squadJoinRequest, which
    /// must therefore hold at least one entry. The normal join-success path is then reused.
    /// </summary>
    private void NotifyActionSquadJoinRequestRespond(bool isAccept)
    {
        if (isAccept)
        {
            _joinSquadId = _playerEntity.GetData().squadJoinRequest[0].id;
            OnSuccsessJoinSquad();
        }
        else
        {
            _playerEntity.GetData().ClearSquadToJoin();
        }

        ActionRespondSquadJoinRequest(isAccept);
    }

    /// <summary>
    /// An empty pending name returns without changing local data or raising a callback.
    /// </summary>
    private void SuccseccUpdateSquadName(int result)
    {
        _networkProvider.EventsAgregator.UpdateSquadNameEvent.ResponseSuccess -= SuccseccUpdateSquadName;

        if (string.IsNullOrEmpty(_newNameSquad) == true)
        {
            Debug.LogError("New name squad is empty");
            return;
        }

        _currentSquad.data.name = _newNameSquad;

        ActionUpdateNameSquad(_newNameSquad);

        _newNameSquad = string.Empty;

        CEAnalytics ceAnalytics = new CEAnalytics()
        {
            EventName = AnalyticsEventName.Squads_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
            {
                { "changeName",
                    _playerEntity.GetData().resource_real > 0 ? AnalyticsResoucesCurrency.real : AnalyticsResoucesCurrency.money }
            },
            EventValue = 1f // кол-во
        };
        CustomEventDelegate.OnEvent(ceAnalytics);
    }

    private void OnGetSquadJoinRequests(List<SquadJoinRequestData> requestsDataList)
    {
        _networkProvider.EventsAgregator.GetSquadJoinRequestsEvent.ResponseSuccess -= OnGetSquadJoinRequests;
        ActionGetSquadJoinRequests(requestsDataList);
    }

    /// <summary>
    /// Set by the constructor and used for every debit this model makes.
    /// </summary>
    private PlayerLobbyModel _playerLobbyModel;

    #endregion
}
