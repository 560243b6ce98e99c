/*
 * Holds the lobby's sub-models and raises lobby-wide events for the views. The constructor
 * subscribes to the daily visit award response and to lobby start, and creates the notifications
 * model. LoadLobbyModels builds any sub-model that is missing; it must run before lobby start
 * fires, because OnStartLobby calls into the weapon, armor, squad and VIP models. Reset tears the
 * sub-models down and unhooks the handlers, and a later LoadLobbyModels hooks them again. A daily
 * visit award that arrives outside the Lobby scene is kept through Prefs as a pending day, with -1
 * meaning none, and is raised at the next lobby start.
 */
using System;
using UnityEngine.SceneManagement;

public class LobbyModel
{
    /// <summary>
    /// Events start with empty handlers so they can be raised without a null check. Reset sets
    /// ActionCloseBattleResult back to an empty handler, dropping its subscribers.
    /// </summary>
    public event Action ActionCloseBattleResult = () => { };
    /// <summary>
    /// Carries the award's day number, either as the server sent it or as the pending day kept in
    /// Prefs.
    /// </summary>
    public event Action<int> ActionDailyVisitAward = day => { };
    public event Action ActionSquadChatOpened = () => { };
    public event Action ActionSquadChatClosed = () => { };

    private INetworkProvider _networkProvider;
    private IStaticData _staticData;
    private IPlayerEntity _playerEntity;
    private ITickable _timers;
    private IShopEntity _shop;
    private IResourcesEntity _resourcesEntity;
    private IChatEntity _chatEntity;
    private ISquad _squadEntity;

    /// <summary>
    /// Every get and set goes through Prefs rather than a field. The value -1 marks that no award
    /// is waiting to be shown.
    /// </summary>
    private int _dayVisitAward { get { return Prefs.GetDailyVisitAwardsDay(); } set { Prefs.SetDailyVisitAwardsDay(value); } }
    private bool _isInBattleRoom;
    private bool _isShowingBattleResult;
    /// <summary>
    /// Remembers the last state given to SetSquadChatOpened, so repeated calls with the same value
    /// raise no event.
    /// </summary>
    private bool _isSquadChatOpended;

    public WeaponLobbyModel WeaponLobbyModel { get; private set; }
    public ArmorLobbyModel ArmorLobbyModel { get; private set; }
    public PlayerLobbyModel PlayerLobbyModel { get; private set; }
    public VipModel VipModel { get; private set; }
    public SquadLobbyModel SquadLobbyModel { get; private set; }
    public LobbyNotificationsModel LobbyNotificationsModel { get; private set; }

    public LobbyModel(INetworkProvider networkProvider, IStaticData staticData, IPlayerEntity playerEntity,
                      ITickable timers, IShopEntity shop, IResourcesEntity resourcesEntity, IChatEntity chatEntity, ISquad squadEntity)
    {
        _networkProvider = networkProvider;
        _staticData = staticData;
        _playerEntity = playerEntity;
        _timers = timers;
        _shop = shop;
        _resourcesEntity = resourcesEntity;
        _chatEntity = chatEntity;
        _squadEntity = squadEntity;

        // The constructor's subscriptions are undone in Reset and made again in LoadLobbyModels,
        // so these three places must stay matched.
        _networkProvider.EventsAgregator.DailyVisitAwardEvent.ResponseSuccess += OnDailyVisitAward;
        GameEnvironment.Instance.ActionStartLobby += OnStartLobby;

        // Built before the other sub-models exist. Its subscriptions to them are only made later,
        // in its LoadingDataComplete.
        LobbyNotificationsModel = new LobbyNotificationsModel(this, playerEntity, timers, staticData, chatEntity, squadEntity);
    }

    /// <summary>
    /// Calls Reset on each sub-model without a null check, so LoadLobbyModels must have run first.
    /// </summary>
    public void Reset()
    {
        LobbyNotificationsModel.Reset();
        PlayerLobbyModel.Reset();
        WeaponLobbyModel.Reset();
        ArmorLobbyModel.Reset();
        VipModel.Reset();
        SquadLobbyModel.Reset();

        PlayerLobbyModel = null;
        WeaponLobbyModel = null;
        ArmorLobbyModel = null;
        VipModel = null;
        LobbyNotificationsModel = null;
        ActionCloseBattleResult = () => { };

        _networkProvider.EventsAgregator.DailyVisitAwardEvent.ResponseSuccess -= OnDailyVisitAward;
        GameEnvironment.Instance.ActionStartLobby -= OnStartLobby;
    }

    public void LoadLobbyModels()
    {
        // PlayerLobbyModel is built first because the weapon, armor and squad models take it in
        // their constructors.
        if (PlayerLobbyModel == null)
        {
            PlayerLobbyModel = new PlayerLobbyModel(_playerEntity, _networkProvider);
        }
        if (WeaponLobbyModel == null)
        {
            WeaponLobbyModel = new WeaponLobbyModel(_networkProvider, _playerEntity, _staticData, _timers, _shop, PlayerLobbyModel);
        }
        if (ArmorLobbyModel == null)
        {
            ArmorLobbyModel = new ArmorLobbyModel(_networkProvider, _playerEntity, _staticData, _timers, _shop, PlayerLobbyModel);
        }
        if (VipModel == null)
        {
            VipModel = new VipModel(_playerEntity, _networkProvider, _resourcesEntity, _shop, _timers, _staticData);
        }
        if (SquadLobbyModel == null)
        {
            SquadLobbyModel = new SquadLobbyModel(_networkProvider, _playerEntity, _staticData, PlayerLobbyModel);
        }
        if (LobbyNotificationsModel == null)
        {
            // Null only after Reset, which also unhooked the handlers the constructor attached;
            // they are hooked again in the constructor's order.
            _networkProvider.EventsAgregator.DailyVisitAwardEvent.ResponseSuccess += OnDailyVisitAward;
            GameEnvironment.Instance.ActionStartLobby += OnStartLobby;
            LobbyNotificationsModel = new LobbyNotificationsModel(this, _playerEntity, _timers, _staticData, _chatEntity, _squadEntity);
        }

        // Runs on every call, even when no model had to be built.
        PlayerLobbyModel.LoadingComplete();
    }

    /// <summary>
    /// Runs on each lobby start and needs the sub-models from LoadLobbyModels. The battle result is
    /// flagged as showing when the battle award holds awards.
    /// </summary>
    public void OnStartLobby()
    {
        _isShowingBattleResult = GameEnvironment.Instance.AwardBattle.HasAwards();
        WeaponLobbyModel.CheckAllValuesWeapon();
        ArmorLobbyModel.CheckAllValuesArmor();
        SquadLobbyModel.CheckLobbyStart();
        VipModel.CheckLobbyStart();

        CustomPlayerDatas playerData = _playerEntity.GetData();
        // The award counts as active if the player data already says so. Otherwise it turns active
        // once the battle count reaches the configured minimum. For example, with a minimum of 3
        // and 3 battles played, it is enabled in the local data and on the server.
        bool isActiveAward = playerData != null && playerData.isDailyVisitAwardActive;
        if (!isActiveAward && _playerEntity.GetBattlesCount() >= _staticData.GetSettings().lobby.dailyVisitBonusMinBattles)
        {
            isActiveAward = true;
            if (playerData != null)
            {
                playerData.SetEnabledDailyVisitAwards();
            }
            _networkProvider.EnableDailyVisitAwards();
        }
        // A pending day is raised only once. It is then cleared, so the next lobby start does not
        // show it again.
        if (isActiveAward && _dayVisitAward != -1)
        {
            ActionDailyVisitAward(_dayVisitAward);
            _dayVisitAward = -1;
        }
    }

    public void SetSquadChatOpened(bool isOpen)
    {
        if (_isSquadChatOpended == isOpen)
        {
            return;
        }
        _isSquadChatOpended = isOpen;
        if (isOpen)
        {
            ActionSquadChatOpened();
        }
        else
        {
            ActionSquadChatClosed();
        }
    }

    public bool IsSquadChatOpened()
    {
        return _isSquadChatOpended;
    }

    public bool IsShowingBattleResult()
    {
        return _isShowingBattleResult;
    }

    public void CloseBattleResult()
    {
        _isShowingBattleResult = false;
        ActionCloseBattleResult();
    }

    public bool IsLobbySceneActive()
    {
        return SceneManager.GetActiveScene().name == "Lobby";
    }

    #region private

    /// <summary>
    /// Inside the Lobby scene the award is shown at once and any pending day is dropped. Anywhere
    /// else the day is stored, and OnStartLobby raises it later.
    /// </summary>
    private void OnDailyVisitAward(int dayNumber)
    {
        if (IsLobbySceneActive())
        {
            _dayVisitAward = -1;
            ActionDailyVisitAward(dayNumber);
        }
        else
        {
            _dayVisitAward = dayNumber;
        }
    }

    #endregion
}
