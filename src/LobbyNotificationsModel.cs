/*
 * Keeps a badge count for each SubTabType, capped between 0 and 99, and groups the sub-tabs into
 * lobby sections through GetLobbyStateType. The constructor subscribes only to lobby start.
 * LoadingDataComplete subscribes once to achievements, quests, ads, rank, chat, squad and
 * equipment events, then rebuilds the table with a zero for every sub-tab and seeds the weapon and
 * equipment counts. Each handler changes counts and then raises ActionUpdateNotifications with the
 * affected section, so views can re-read it through GetNotificationsCount. Item and upgrade ids
 * from static data are parsed as SubTabType names, so they must match enum names exactly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class LobbyNotificationsModel
{
    /// <summary>
    /// The argument is the lobby section whose counts may have changed.
    /// </summary>
    public event Action<StateTypeLobby> ActionUpdateNotifications = stateType => { };

    public const int MAX_NOTICE_COUNT = 99;

    /// <summary>
    /// Holds no keys until LoadingDataComplete fills it. Until then, reading a count throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<SubTabType, int> _notificationsDictionary = new Dictionary<SubTabType, int>();
    private IChatEntity _chatEntity;
    private IPlayerEntity _playerEntity;
    private ISquad _squadEntity;
    private IStaticData _staticData;
    private ITickable _timers;

    private LobbyModel _lobbyModel;
    private PlayerLobbyModel _playerLobbyModel;
    private GameEnvironment _gameEnvironment;

    /// <summary>
    /// Enum names of SubTabType. Each loop parses them back into values to walk every sub-tab.
    /// </summary>
    private List<string> _subTabsList;

    /// <summary>
    /// Stops a second RegisterEvents from subscribing the handlers twice, which would count every
    /// event twice.
    /// </summary>
    private bool _isRegisteredEvents;
    private bool _isSquadChatOpended;

    /// <summary>
    /// Only lobby start is hooked here. The other sources are read through _lobbyModel's
    /// sub-models, which do not exist yet.
    /// </summary>
    public LobbyNotificationsModel(LobbyModel lobbyModel, IPlayerEntity playerEntity, ITickable timersEntity, IStaticData staticData, IChatEntity chatEntity, ISquad squadEntity)
    {
        _gameEnvironment = GameEnvironment.Instance;
        _lobbyModel = lobbyModel;
        _chatEntity = chatEntity;
        _playerEntity = playerEntity;
        _squadEntity = squadEntity;
        _timers = timersEntity;
        _staticData = staticData;
        _subTabsList = Enum.GetNames(typeof(SubTabType)).ToList();

        _gameEnvironment.ActionStartLobby += OnStartLobby;
    }

    /// <summary>
    /// Needs LobbyModel.LoadLobbyModels to have built the squad, weapon and armor models, including
    /// their upgrade models, because it reads them without null checks.
    /// </summary>
    private void RegisterEvents()
    {
        if (_isRegisteredEvents)
        {
            return;
        }
        _isRegisteredEvents = true;

        GameEnvironment.Instance.AchievementManager.ActionCompleteAchievement += OnAchievementCompleted;
        GameEnvironment.Instance.AchievementManager.ActionAwardAchievement += OnAchievementAwarded;

        GameEnvironment.Instance.QuestsManager.ActionCompleteQuest += OnDailyQuestCompleted;
        GameEnvironment.Instance.QuestsManager.ActionAwardQuest += OnDailyQuestAwarded;

        GameEnvironment.Instance.AdvertisementModel.ActionStartShowRewardVideo += OnStartShowRewardVideo;
        GameEnvironment.Instance.AdvertisementModel.ActionRewardVideoReady += OnRewardVideoReady;

        _playerEntity.ActionAwardRank += OnNewRank;

        _chatEntity.ActionSquadMessageBroadcast += GetSquadChatMessage;

        _lobbyModel.SquadLobbyModel.ActionGetSquadJoinRequests += OnGetSquadJoinRequests;
        _lobbyModel.SquadLobbyModel.ActionRemoveJoinRequest += OnRemoveJoinRequest;

        _lobbyModel.SquadLobbyModel.ActionDeclineAllJoinRequests += OnRemoveAllJoinRequest;
        _lobbyModel.SquadLobbyModel.ActionNotifyJoinSquadRequest += OnNotifyJoinSquadRequest;
        _lobbyModel.ActionSquadChatOpened += ClearSquadChatNotifications;
        _squadEntity.ActionReadyRoomsSquadData += OnUpdateSquadJoinRooms;

        _lobbyModel.SquadLobbyModel.ActionKickSquad += ClearAllSquadNotifications;
        _lobbyModel.SquadLobbyModel.ActionLeaveSquad += ClearAllSquadNotifications;

        _lobbyModel.WeaponLobbyModel.ActionBoughtWeapon += OnBoughtEquipItem;
        _lobbyModel.ArmorLobbyModel.ActionBoughtArmor += OnBoughtEquipItem;

        _lobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionEndWeaponUpgrade += OnEndUpgrade;
        _lobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionFinishWeaponUpgrade += OnFinishUpgrade;

        _lobbyModel.ArmorLobbyModel.ArmorUpgradesModel.ActionEndArmorUpgrade += OnEndUpgrade;
        _lobbyModel.ArmorLobbyModel.ArmorUpgradesModel.ActionFinishArmorUpgrade += OnFinishUpgrade;
    }

    /// <summary>
    /// Also removes the lobby start handler that the constructor added, so after Reset this
    /// instance reacts to nothing.
    /// </summary>
    private void UnregisterEvents()
    {
        GameEnvironment.Instance.AchievementManager.ActionCompleteAchievement -= OnAchievementCompleted;
        GameEnvironment.Instance.AchievementManager.ActionAwardAchievement -= OnAchievementAwarded;

        GameEnvironment.Instance.QuestsManager.ActionCompleteQuest -= OnDailyQuestCompleted;
        GameEnvironment.Instance.QuestsManager.ActionAwardQuest -= OnDailyQuestAwarded;

        GameEnvironment.Instance.AdvertisementModel.ActionStartShowRewardVideo -= OnStartShowRewardVideo;
        GameEnvironment.Instance.AdvertisementModel.ActionRewardVideoReady -= OnRewardVideoReady;

        _playerEntity.ActionAwardRank -= OnNewRank;

        _chatEntity.ActionSquadMessageBroadcast -= GetSquadChatMessage;

        _lobbyModel.SquadLobbyModel.ActionGetSquadJoinRequests -= OnGetSquadJoinRequests;
        _lobbyModel.SquadLobbyModel.ActionRemoveJoinRequest -= OnRemoveJoinRequest;

        _lobbyModel.SquadLobbyModel.ActionDeclineAllJoinRequests -= OnRemoveAllJoinRequest;
        _lobbyModel.SquadLobbyModel.ActionNotifyJoinSquadRequest -= OnNotifyJoinSquadRequest;
        _lobbyModel.ActionSquadChatOpened -= ClearSquadChatNotifications;
        _squadEntity.ActionReadyRoomsSquadData -= OnUpdateSquadJoinRooms;

        _lobbyModel.SquadLobbyModel.ActionKickSquad -= ClearAllSquadNotifications;
        _lobbyModel.SquadLobbyModel.ActionLeaveSquad -= ClearAllSquadNotifications;

        _lobbyModel.WeaponLobbyModel.ActionBoughtWeapon -= OnBoughtEquipItem;
        _lobbyModel.ArmorLobbyModel.ActionBoughtArmor -= OnBoughtEquipItem;

        _lobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionEndWeaponUpgrade -= OnEndUpgrade;
        _lobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionFinishWeaponUpgrade -= OnFinishUpgrade;

        _lobbyModel.ArmorLobbyModel.ArmorUpgradesModel.ActionEndArmorUpgrade -= OnEndUpgrade;
        _lobbyModel.ArmorLobbyModel.ArmorUpgradesModel.ActionFinishArmorUpgrade -= OnFinishUpgrade;

        _gameEnvironment.ActionStartLobby -= OnStartLobby;
    }

    public void Reset()
    {
        UnregisterEvents();
    }

    /// <summary>
    /// Rebuilds the counts from zero and then adds one for each unlocked but unbought weapon or
    /// equipment item and one for each finished upgrade. Passing false counts these items without
    /// raising a popup notice.
    /// </summary>
    public void LoadingDataComplete()
    {
        RegisterEvents();

        _notificationsDictionary.Clear();

        foreach (string subTabName in _subTabsList)
        {
            _notificationsDictionary.Add((SubTabType)Enum.Parse(typeof(SubTabType), subTabName), 0);
        }

        CheckOpenedWeapons(false);
        CheckFinishedWeaponUpgrade();
        CheckOpenedEquipment(false);
        CheckFinishedEquipmentUpgrade();
    }

    /// <summary>
    /// Sums every sub-tab mapped to the section. For example, 2 achievements and 1 daily quest give
    /// MyProfileContextLobby 3. The sum is not capped, so it can go past MAX_NOTICE_COUNT.
    /// </summary>
    public int GetNotificationsCount(StateTypeLobby stateTypeLobby)
    {
        int value = 0;

        foreach (string subTabName in _subTabsList)
        {
            SubTabType subTabType = (SubTabType)Enum.Parse(typeof(SubTabType), subTabName);

            if (GetLobbyStateType(subTabType) == stateTypeLobby)
            {
                value += _notificationsDictionary[subTabType];
            }
        }

        return value;
    }

    public int GetNotificationsCount(SubTabType subTabType)
    {
        return _notificationsDictionary[subTabType];
    }

    /// <summary>
    /// The string must be an exact SubTabType name, because Enum.Parse is case-sensitive here and
    /// throws on an unknown name.
    /// </summary>
    public int GetNotificationsCount(string subTabType)
    {
        return _notificationsDictionary[(SubTabType)Enum.Parse(typeof(SubTabType), subTabType)];
    }

    public List<SubTabType> GetSubTabsByLobbyState(StateTypeLobby stateTypeLobby)
    {
        List<SubTabType> subTabsTypesList = new List<SubTabType>();
        foreach (string subTabName in _subTabsList)
        {
            SubTabType subTabType = (SubTabType)Enum.Parse(typeof(SubTabType), subTabName);

            if (GetLobbyStateType(subTabType) == stateTypeLobby)
            {
                subTabsTypesList.Add(subTabType);
            }
        }

        return subTabsTypesList;
    }

    #region Events

    /// <summary>
    /// Clears the death_match badge that CheckOpenedMap sets. Achievements and quests are recounted
    /// from their managers instead of being adjusted.
    /// </summary>
    private void OnStartLobby()
    {
        ClearNotifications(SubTabType.death_match);

        UpdateAchievementsNotifications();
        UpdateDailyQuestsNotifications();

        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnRemoveJoinRequest(string UID)
    {
        // Goes down by one and is held at zero by the clamp.
        AddNotification(SubTabType.squad_requests, -1);
        NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
    }

    private void OnRemoveAllJoinRequest()
    {
        ClearSquadJoinRequestsNotifications();
    }

    private void OnNotifyJoinSquadRequest()
    {
        AddNotification(SubTabType.squad_requests, 1);
        NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
    }

    private void OnGetSquadJoinRequests(List<SquadJoinRequestData> squadJoinRequestsList)
    {
        // Only a squad commander gets a request count. The section is notified in every case.
        if (GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsCommanderSquad() == true)
        {
            SetNotification(SubTabType.squad_requests, squadJoinRequestsList.Count);
        }

        NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
    }

    private void UpdateAchievementsNotifications()
    {
        // Counts the achievements whose IsTakeReward returns true.
        SetNotification(SubTabType.achievements, GameEnvironment.Instance.AchievementManager.GetAchievements().Count(a => a.IsTakeReward()));
    }

    private void UpdateDailyQuestsNotifications()
    {
        SetNotification(SubTabType.dailyQuests, GameEnvironment.Instance.QuestsManager.GetQuests().Count(q => q.IsTakeReward()));
    }

    private void OnAchievementCompleted(IAchievement achievement)
    {
        // Adds one when an achievement completes. When it is awarded, the count is recomputed from
        // the manager, which corrects any drift from these increments.
        AddNotification(SubTabType.achievements, 1);
        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnAchievementAwarded(IAchievement achievement)
    {
        UpdateAchievementsNotifications();
        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnDailyQuestCompleted(IQuest quest)
    {
        AddNotification(SubTabType.dailyQuests, 1);
        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnDailyQuestAwarded(IQuest quest)
    {
        UpdateDailyQuestsNotifications();
        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnStartShowRewardVideo()
    {
        // The my_profile count follows reward video availability: one more when a video is ready
        // and one less when one starts showing. A false readiness value changes nothing.
        AddNotification(SubTabType.my_profile, -1);
        NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
    }

    private void OnRewardVideoReady(bool isReady)
    {
        if (isReady)
        {
            AddNotification(SubTabType.my_profile, 1);
            NotifyUpdateNotifications(StateTypeLobby.MyProfileContextLobby);
        }
    }

    /// <summary>
    /// Weapon and equipment counts come only from unlocks and finished upgrades, so both sections
    /// are zeroed and counted again from the new rank.
    /// </summary>
    private void OnNewRank(RanksBalanceData rankData)
    {
        ClearNotifications(StateTypeLobby.WeaponContextLobby);
        ClearNotifications(StateTypeLobby.EquipmentContextLobby);

        bool weaponChanged = CheckOpenedWeapons();
        // The check is called before the || so it always runs and adds its count, even when
        // weaponChanged is already true.
        weaponChanged = CheckFinishedWeaponUpgrade() || weaponChanged;

        bool equipmentChanged = CheckOpenedEquipment();
        equipmentChanged = CheckFinishedEquipmentUpgrade() || equipmentChanged;

        bool mapsChanged = CheckOpenedMap();

        if (weaponChanged)
        {
            NotifyUpdateNotifications(StateTypeLobby.WeaponContextLobby);
        }

        if (equipmentChanged)
        {
            NotifyUpdateNotifications(StateTypeLobby.EquipmentContextLobby);
        }

        if (mapsChanged)
        {
            NotifyUpdateNotifications(StateTypeLobby.InBattleContextLobby);
        }
    }

    private void OnUpdateSquadJoinRooms(List<RoomsSquad> squadRoomsList)
    {
        // The list passed in is not used. The count is the length of the squad entity's live
        // battle list.
        SetNotification(SubTabType.join_match, _squadEntity.GetLiveSquadBattlesList().Count);
        NotifyUpdateNotifications(StateTypeLobby.InBattleContextLobby);
    }

    private void GetSquadChatMessage(msgs message)
    {
        // Counts the message unless it is a system start-battle message or the squad chat is open.
        // Opening the chat clears this count through ClearSquadChatNotifications.
        bool isNeedNullify = !message.isSystemStartBattle && !_lobbyModel.IsSquadChatOpened();

        if (isNeedNullify)
        {
            AddNotification(SubTabType.squad_chat, 1);
            NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
        }
    }

    /// <summary>
    /// Adds one for each weapon the rank has reached that is not content-locked and is not owned.
    /// It only adds, so callers zero the counts first. For example, at rank 5 with unowned weapons
    /// unlocking at 3 and 5, both get one and the notice names the rank-5 weapon. If several
    /// weapons unlock at the current rank, the last in list order is named.
    /// </summary>
    private bool CheckOpenedWeapons(bool isNotifyOpenedWeapon = true)
    {
        ReadOnlyCollection<WeaponBalanceData> weaponsList = _staticData.GetWeaponData();
        List<CustomPlayerDataWeapon> playerWeaponList = _playerEntity.GetData().weapon;
        int currentRankLevel = _playerEntity.GetCurrentRankLevel();
        int notifycationCount = 0;
        string openedWeaponID = string.Empty;

        foreach (WeaponBalanceData weaponStatic in weaponsList)
        {
            if (weaponStatic.unlockLevel > currentRankLevel || (weaponStatic.needUnlock == true && _playerEntity.IsLockedContent(weaponStatic.id) == true))
            {
                continue;
            }

            bool isBuyed = playerWeaponList.Exists(pData => pData.weaponId == weaponStatic.id);

            if (isBuyed == false)
            {
                if (weaponStatic.unlockLevel == currentRankLevel)
                {
                    openedWeaponID = Localization.CheckKey(weaponStatic.name);
                }

                // The weapon id is parsed as a SubTabType name.
                AddNotification(weaponStatic.id, 1);
                notifycationCount += 1;
            }
        }

        if (isNotifyOpenedWeapon && notifycationCount > 0 && string.IsNullOrEmpty(openedWeaponID) == false)
        {
            _gameEnvironment.AddNotice(TypeNotice.NewLevelWeapon, openedWeaponID, string.Empty);
        }

        bool isChanged = notifycationCount > 0;

        return isChanged;
    }

    /// <summary>
    /// The upgrade counts as finished once the stored end time is not later than server time. For
    /// example, an end time of 1000 and a server time of 1005 give -5, which is finished. One is
    /// then added to the upgraded weapon's sub-tab.
    /// </summary>
    private bool CheckFinishedWeaponUpgrade()
    {
        double time = 0;
        string upgradeID = _playerEntity.GetData().weaponUpgrade;
        bool isFinished = false;
        WeaponUpgradesBalanceData weaponUpgradeStatic = null;

        if (string.IsNullOrEmpty(upgradeID) == false)
        {
            weaponUpgradeStatic = _staticData.GetUpgradeWeaponDataFromID(upgradeID);

            if (weaponUpgradeStatic != null)
            {
                long upgradeTime = _playerEntity.GetData().weaponUpgradeTime;
                time = upgradeTime - _timers.GetServerTimeSeconds();

                if (time <= 0)
                {
                    isFinished = true;
                }
            }
        }

        if (isFinished)
        {
            AddNotification(weaponUpgradeStatic.weaponName, 1);
        }

        return isFinished;
    }

    /// <summary>
    /// Works like CheckOpenedWeapons for armory items: it matches owned entries by armorId and
    /// raises the armor notice.
    /// </summary>
    private bool CheckOpenedEquipment(bool isNotifyOpenedEquipment = true)
    {
        ReadOnlyCollection<ArmoryBalanceData> equipmentList = _staticData.GetArmorData();
        List<CustomPlayerDataArmor> playerEquipmentList = _playerEntity.GetData().armory;
        int currentRankLevel = _playerEntity.GetCurrentRankLevel();
        int notifycationCount = 0;
        string openedEquipmentID = string.Empty;

        foreach (ArmoryBalanceData equipmentStatic in equipmentList)
        {
            if (equipmentStatic.unlockLevel > currentRankLevel || (equipmentStatic.needUnlock == true && _playerEntity.IsLockedContent(equipmentStatic.id) == true))
            {
                continue;
            }

            bool isBuyed = playerEquipmentList.Exists(pData => pData.armorId == equipmentStatic.id);

            if (isBuyed == false)
            {
                if (equipmentStatic.unlockLevel == currentRankLevel)
                {
                    openedEquipmentID = Localization.CheckKey(equipmentStatic.name);
                }

                AddNotification(equipmentStatic.id, 1);
                notifycationCount += 1;
            }
        }

        if (isNotifyOpenedEquipment && notifycationCount > 0 && string.IsNullOrEmpty(openedEquipmentID) == false)
        {
            _gameEnvironment.AddNotice(TypeNotice.NewLevelArmor, openedEquipmentID, string.Empty);
        }

        bool isChanged = notifycationCount > 0;

        return isChanged;
    }

    /// <summary>
    /// Works like CheckFinishedWeaponUpgrade, using the armory upgrade id and end time and adding
    /// to the armory item's sub-tab.
    /// </summary>
    private bool CheckFinishedEquipmentUpgrade()
    {
        float upgradeTime = 0;
        string upgradeID = _playerEntity.GetData().armoryUpgrade;
        bool isFinished = false;
        ArmoryUpgradesBalanceData equipmentUpgradeStatic = null;

        if (string.IsNullOrEmpty(upgradeID) == false)
        {
            equipmentUpgradeStatic = _staticData.GetUpgradeArmorDataFromID(upgradeID);

            if (equipmentUpgradeStatic != null)
            {
                long currentUpgradeTime = _playerEntity.GetData().armoryUpgradeTime;
                upgradeTime = currentUpgradeTime - _timers.GetServerTimeSeconds();

                if (upgradeTime <= 0)
                {
                    isFinished = true;
                }
            }
        }

        if (isFinished)
        {
            AddNotification(equipmentUpgradeStatic.armoryName, 1);
        }

        return isFinished;
    }

    /// <summary>
    /// Rooms that unlock at level 1 or below are skipped. The first room whose unlock level equals
    /// the current rank raises a map notice and adds one to death_match.
    /// </summary>
    private bool CheckOpenedMap()
    {
        ReadOnlyCollection<RoomsBalanceData> roomsList = _staticData.GetRoomData();
        int currentRankLevel = _playerEntity.GetCurrentRankLevel();
        string openedMap = string.Empty;

        foreach (RoomsBalanceData room in roomsList)
        {
            if (room.unlockLvl <= 1)
            {
                continue;
            }

            if (room.unlockLvl == currentRankLevel)
            {
                openedMap = Localization.CheckKey(room.roomName);
                break;
            }
        }

        bool isChanged = string.IsNullOrEmpty(openedMap) == false;

        if (isChanged)
        {
            _gameEnvironment.AddNotice(TypeNotice.NewLevelMaps, openedMap, string.Empty);
            AddNotification(SubTabType.death_match, 1);
        }

        return isChanged;
    }

    private void OnBoughtEquipItem(string targetId)
    {
        // A bought item leaves the unbought set that CheckOpenedWeapons and CheckOpenedEquipment
        // count, so its badge goes down by one.
        AddNotification(targetId, -1);

        NotifyUpdateNotifications(GetLobbyStateType(targetId));
    }

    private void OnFinishUpgrade(string targetId)
    {
        AddNotification(targetId, -1);

        NotifyUpdateNotifications(GetLobbyStateType(targetId));
    }

    /// <summary>
    /// Adds the same one that a finished-upgrade check would add. OnFinishUpgrade takes it away
    /// again.
    /// </summary>
    private void OnEndUpgrade(string targetId)
    {
        AddNotification(targetId, 1);

        NotifyUpdateNotifications(GetLobbyStateType(targetId));
    }

    #endregion

    #region Private methods

    private void SetNotification(string subTabType, int count = 1)
    {
        SetNotification((SubTabType)Enum.Parse(typeof(SubTabType), subTabType), count);
    }

    /// <summary>
    /// Replaces the count, clamped to between 0 and 99. For example, 120 join requests are stored
    /// as 99.
    /// </summary>
    private void SetNotification(SubTabType subTabType, int count = 1)
    {
        _notificationsDictionary[subTabType] = GetProperCount(count);
    }

    private void AddNotification(string subTabType, int count = 1)
    {
        AddNotification((SubTabType)Enum.Parse(typeof(SubTabType), subTabType), count);
    }

    private void AddNotification(SubTabType subTabType, int count = 1)
    {
        // Adjusts the count and keeps the result between 0 and 99. For example, 99 plus 1 stays
        // 99, and 0 minus 1 stays 0.
        _notificationsDictionary[subTabType] = GetProperCount(_notificationsDictionary[subTabType] + count);
    }

    private int GetProperCount(int count)
    {
        return Mathf.Clamp(count, 0, MAX_NOTICE_COUNT);
    }

    /// <summary>
    /// Run when the squad is kicked or left. It clears chat, request and join_match counts and
    /// notifies the squad section twice and the battle section once.
    /// </summary>
    private void ClearAllSquadNotifications()
    {
        ClearSquadChatNotifications();
        ClearSquadJoinRequestsNotifications();
        ClearNotifications(SubTabType.join_match);

        NotifyUpdateNotifications(StateTypeLobby.InBattleContextLobby);
    }

    private void ClearSquadChatNotifications()
    {
        ClearNotifications(SubTabType.squad_chat);
        NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
    }

    private void ClearSquadJoinRequestsNotifications()
    {
        ClearNotifications(SubTabType.squad_requests);
        NotifyUpdateNotifications(StateTypeLobby.SquardContextLobby);
    }

    private void ClearNotifications(SubTabType subTabType)
    {
        _notificationsDictionary[subTabType] = 0;
    }

    /// <summary>
    /// Zeroes every sub-tab that GetLobbyStateType places in the given section.
    /// </summary>
    private void ClearNotifications(StateTypeLobby stateTypeLobby)
    {
        foreach (string subTabName in _subTabsList)
        {
            SubTabType subTabType = (SubTabType)Enum.Parse(typeof(SubTabType), subTabName);

            if (GetLobbyStateType(subTabType) == stateTypeLobby)
            {
                _notificationsDictionary[subTabType] = 0;
            }
        }
    }

    private StateTypeLobby GetLobbyStateType(string subTabType)
    {
        return GetLobbyStateType((SubTabType)Enum.Parse(typeof(SubTabType), subTabType));
    }

    private void NotifyUpdateNotifications(StateTypeLobby stateType)
    {
        ActionUpdateNotifications(stateType);
    }

    /// <summary>
    /// Maps each sub-tab to its lobby section. Any sub-tab not listed logs an error and falls back
    /// to MyProfileContextLobby, so a new SubTabType value needs a case here.
    /// </summary>
    private StateTypeLobby GetLobbyStateType(SubTabType subTabType)
    {
        switch (subTabType)
        {
            case SubTabType.public_chat:
            case SubTabType.my_profile:
            case SubTabType.tournaments:
            case SubTabType.achievements:
            case SubTabType.dailyQuests:
                return StateTypeLobby.MyProfileContextLobby;

            case SubTabType.death_match:
            case SubTabType.ranked_match:
            case SubTabType.squad_match:
            case SubTabType.join_match:
                return StateTypeLobby.InBattleContextLobby;

            case SubTabType.no_squad:
            case SubTabType.squad_fighters:
            case SubTabType.squad_chat:
            case SubTabType.squad_settings:
            case SubTabType.squad_requests:
                return StateTypeLobby.SquardContextLobby;

            case SubTabType.money:
            case SubTabType.real:
            case SubTabType.tickets:
            case SubTabType.offers:
            case SubTabType.avatars:
            case SubTabType.emblems:
                return StateTypeLobby.ShopContextLobby;

            case SubTabType.weapon_svd:
            case SubTabType.weapon_ak:
            case SubTabType.weapon_steyr:
            case SubTabType.weapon_m16:
            case SubTabType.weapon_vintorez:
            case SubTabType.weapon_famas:
            case SubTabType.weapon_aug:
            case SubTabType.weapon_L115:
            case SubTabType.weapon_L85:
            case SubTabType.weapon_orsis:
            case SubTabType.weapon_arx160:
            case SubTabType.weapon_scar:
            case SubTabType.weapon_ssg08:
            case SubTabType.weapon_sv98:
            case SubTabType.weapon_sr25:
            case SubTabType.weapon_akalpha:
            case SubTabType.weapon_hk416:
            case SubTabType.weapon_dxl3:
                return StateTypeLobby.WeaponContextLobby;

            case SubTabType.armory_collector_tier1:
            case SubTabType.armory_collector_tier2:
            case SubTabType.armory_collector_tier3:
            case SubTabType.armory_collector_tier4:
            case SubTabType.armory_military_tier1:
            case SubTabType.armory_military_tier2:
            case SubTabType.armory_military_tier3:
            case SubTabType.armory_military_tier4:
            case SubTabType.armory_halo_tier1:
            case SubTabType.armory_halo_tier2:
            case SubTabType.armory_halo_tier3:
            case SubTabType.armory_halo_tier4:
                return StateTypeLobby.EquipmentContextLobby;

            default:
                Debug.LogErrorFormat("GetLobbyStateType. Error: not found StateTypeLobby for subTabType: {0}", subTabType);
                return StateTypeLobby.MyProfileContextLobby;
        }
    }

    #endregion
}
