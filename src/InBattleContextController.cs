/*
 * Drives the lobby's battle-selection screen: the row of mode tabs, the room list for the chosen
 * mode, the single battle button, the pre-start camouflage window and the start of a battle.
 * ActivateInBattleContextController must run first. It caches the GameEnvironment services and the
 * view, and picks one room per location into _roomsBalanceDataList. OnEnable does nothing until
 * that has happened. Selection flows from SelectTabSubMenu to ShowWindowMode, then
 * FillAndSelectOperations, InitOperationsList, SelectTabRoomMenu and SetupButtonBattle, which
 * fills the shared _currentButtonBattle and hands it to the view. A press goes from
 * PressStartBattle, optionally through the pre-start window, to StartBattle or StartJoinMatch,
 * then to the battle entity and back into StartBattleResult, with _isStartedBattle guarding
 * against a second start.
 */
using DG.Tweening;
using static FingerGestures;
using ModestTree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

    /// <summary>
    /// Lives on the battle context panel; its Unity enable/disable callbacks subscribe and
    /// unsubscribe all event handlers, and all view changes go through the InBattleContextLobby
    /// taken from the scene manager.
    /// </summary>
    public class InBattleContextController : MonoBehaviour
    {
        //------------------------------------------------------------------------------------

        public Action<PreStartBattleTabState, string> ActionSelectPreStartCamouflage = (a, b) => { };

        /// <summary>
        /// Used only by SetTabSubMenu to centre the tab strip on the selected tab index.
        /// </summary>
        public SetCenterPositionSubMenu PanelSubMenu;
        /// <summary>
        /// Mode that every switch in this class branches on; ShowWindowMode sets it by parsing the
        /// tab's idContainer, falling back to DEATH_MATCH when parsing fails.
        /// </summary>
        public TypeWindowInBattle CurrentModeWindow;

        /// <summary>
        /// Selected room for every mode except JOIN_MATCH, so death and squad matches share it; it
        /// is matched by Id, and InitOperationsList renumbers Ids on each rebuild, so an Id only
        /// has meaning against the current _operationsList.
        /// </summary>
        [HideInInspector] public ItemTabBattleMapData CurrentTabRoomDeath = new ItemTabBattleMapData();
        /// <summary>
        /// Selected room in JOIN_MATCH mode; it may be null, as StartJoinMatch clears it when the
        /// chosen battle has vanished and SetupButtonBattle sets it to null when the join list is
        /// empty.
        /// </summary>
        [HideInInspector] public ItemTabBattleMapData CurrentTabRoomJoin = new ItemTabBattleMapData();
        /// <summary>
        /// Assigned only in ActivateInBattleContextController; OnEnable treats null as "not
        /// activated yet".
        /// </summary>
        private InBattleContextLobby _battleContext;
        /// <summary>
        /// Rebuilt by ResetSubmenu; each entry's idTab equals its position in the list, which lets
        /// ShowWindow pass a list index straight to SelectTabSubMenu.
        /// </summary>
        private List<TabsSubMenu> _listTabsSubmenu = new List<TabsSubMenu>();
        private LobbySceneManager _lobbySceneManager;
        /// <summary>
        /// Filled by ActivateInBattleContextController with one room per distinct location; death
        /// match builds its tabs from it and squad match searches it for mastered rooms.
        /// </summary>
        private List<RoomsBalanceData> _roomsBalanceDataList = new List<RoomsBalanceData>();
        //Fields
        private ButtonBattleItemContextLobby _buttonBattle;
        /// <summary>
        /// Services taken from the GameEnvironment singleton; they stay null until
        /// ActivateInBattleContextController runs, which is why UnregisterEventProfileContext
        /// checks the player, squad and timer entities before unsubscribing.
        /// </summary>
        private IStaticData _staticData;
        private IPlayerEntity _playerEntity;
        private ISquad _squadEntity;
        private IResourcesEntity _resoursesEntity;
        private ITickable _timersEnity;
        private IBattle _battleEntity;
        private TournamentsModel _tournamentsModel;

        /// <summary>
        /// Copy of the latest joinable squad battles, replaced wholesale by UpdateListRoomJoin;
        /// AddOperationsJoin and the join branch of SetupButtonBattle read it.
        /// </summary>
        private List<RoomsSquad> _listRoomsJoin = new List<RoomsSquad>();
        /// <summary>
        /// Room tabs for the current mode, rebuilt by InitOperationsList, sorted by unlock level
        /// from high to low, with Id equal to position.
        /// </summary>
        private List<ItemTabBattleMapData> _operationsList = new List<ItemTabBattleMapData>();
        /// <summary>
        /// Compared by reference in SelectTabSubMenu to skip reselecting the shown tab;
        /// ClosePreStartBattleWindow sets it to null so the same tab is shown again.
        /// </summary>
        private TabsSubMenu _currentTabSubmenu = new TabsSubMenu();
        /// <summary>
        /// One object reused for every button setup and passed to the view each time; fields that a
        /// setup method does not assign keep the values from the previous setup.
        /// </summary>
        private ButtonBattleItemContextLobby _currentButtonBattle = new ButtonBattleItemContextLobby();
        /// <summary>
        /// First view item captured when a start is requested; StartBattle and StartBattleResult
        /// read it, so it must be set before StartBattle runs, including when StartBattle is
        /// triggered by the reward-video event.
        /// </summary>
        private ButtonBattleItemContextLobby _cachedButtonBattleItem = new ButtonBattleItemContextLobby();
        /// <summary>
        /// Unix seconds of the last squad battle refresh request; PressStartBattle compares it with
        /// SecondsWaitForUpdateGetBattleSquad to throttle refreshes, and activation sets it to now,
        /// so a join press right after activation uses the cached list.
        /// </summary>
        private int _lastTimeSecondsWaitForUpdateGetBattleSquad;
        private bool _isStartedBattle
        {
            // Reads and writes the battle entity's flag rather than a local field, so the
            // in-battle state is shared with any other code that uses IsInBattle on the battle
            // entity.
            get { return _battleEntity.IsInBattle(); }
            set { _battleEntity.SetInBattle(value); }
        }
        // Unity methods
        //------------------------------------------------------------------------------------
        public void ActivateInBattleContextController()
        {
            // Everything below depends on these references, so this method has to run before
            // OnEnable can build the screen.
            _staticData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData;
            _playerEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Player;
            _squadEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Squad;
            _resoursesEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Resources;
            _timersEnity = MonoBehaviourSingleton<GameEnvironment>.Instance.Timers;
            _battleEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle;
            _tournamentsModel = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel;

            // Starts the refresh throttle at the current time.
            _lastTimeSecondsWaitForUpdateGetBattleSquad = (int) _timersEnity.UnixTimeNow();
            _lobbySceneManager = LobbySceneManager.Instance;
            _battleContext = _lobbySceneManager.MainContext.InBattleContextLobby;

            // Sorting by unlockExp ascending makes the first room of a location its entry room and
            // the last of a filtered list its hardest mastered room.
            List<RoomsBalanceData> staticRooms = _staticData.GetRoomData().ToList();
            staticRooms.Sort((roomX, roomY) => roomX.unlockExp.CompareTo(roomY.unlockExp));
            List<MasteringDeserializeData> playerMastering = _playerEntity.GetData().mastering;
            // Distinct keeps the first-seen order, so locations come out in the order of their
            // lowest unlockExp.
            List<string> uniqueLocationsList = staticRooms.Select(y => y.location).Distinct().ToList();
            RoomsBalanceData availableRoomData = null;
            foreach (var type in uniqueLocationsList)
            {
                // The location came from this same list, so FindAll is never empty here; this
                // entry room is the default when the player has no mastering for the location.
                availableRoomData = staticRooms.FindAll(f => f.location == type).First();
                if (playerMastering.Count > 0)
                {
                    MasteringDeserializeData mastering = playerMastering.Find(f => f.mapid == type);
                    if (mastering != null)
                    {
                        // Strict less-than: with rooms at unlockExp 0, 100 and 300 and mastering
                        // exp 150, the rooms at 0 and 100 qualify and Last picks the 100 room;
                        // with exp exactly 100 only the 0 room qualifies.
                        List<RoomsBalanceData> masterRoomsData = staticRooms.FindAll(f => f.location == mastering.mapid && f.unlockExp < mastering.exp);
                        if (masterRoomsData.Count > 0)
                        {
                            availableRoomData = masterRoomsData.Last();
                        }
                    }
                }
                // Exactly one room is added per location on each pass of this loop.
                _roomsBalanceDataList.Add(availableRoomData);
            }

            _lobbySceneManager.SetActivePanelBuyTickets(null);
            // The tab list must exist before any SelectTabSubMenu call, since that method looks
            // tabs up in it.
            ResetSubmenu();
            CheckBuyTicketsAnimation();
        }

        private bool IsInClan()
        {
            // Clan membership is a non-empty squad string in the player data; squad and join tabs
            // depend on it.
            return !string.IsNullOrEmpty(_playerEntity.GetData().squad);
        }

        private void CheckBuyTicketsAnimation()
        {
            // The icon colour is reset first, so the attention effect only starts again when
            // tickets are zero or below.
            _battleContext.ButtonBuyTicketsIconColor = Color.white;
            if (_playerEntity.GetData().resource_tickets <= 0)
                _battleContext.StartBuyTicketsButtonAttention();
        }

        public void ButtonNextPreStartItem(bool isLeft)
        {
            _battleContext.MovePreStartScroll(isLeft);
        }

        public void ClosePreStartBattleWindow()
        {
            // Keeps the shown tab's id (0 when none, marked as death match) so the same mode is
            // reopened after leaving the pre-start window.
            var cachedIdTab = _currentTabSubmenu != null ? _currentTabSubmenu.idTab : 0;//default DEATH_MATCH
            // Clearing the current tab defeats the reference check in SelectTabSubMenu, so the tab
            // is shown again even though it did not change.
            _currentTabSubmenu = null;
            LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(false);
            // Direction None shows the mode at once, without the swipe animation.
            SelectTabSubMenu(cachedIdTab, SwipeDirection.None);
        }

        public void ButtonUpBattle()
        {
            // The up button maps to Down, which GetMoveForSwipe turns into -1; the list is sorted
            // from high to low unlock level, so moving up walks toward index 0, the highest-level
            // room, and wraps to the bottom.
            ChooseRoom(SwipeDirection.Down);
        }
        public void ButtonDownBattle()
        {
            // The down button maps to Up, giving +1 and wrapping from the last room back to index
            // 0.
            ChooseRoom(SwipeDirection.Up);
        }

        public void ChooseSubmenuTabByArrow(bool isNext)
        {
            // Next maps to Right, which GetMoveForSwipe turns into -1, so the tab index goes down
            // and wraps around.
            ShowWindow(isNext ? SwipeDirection.Right : SwipeDirection.Left);
        }

        public void SetTabRoomMenu(int idTab)
        {
            _battleContext.SetColorRoommenu(idTab);
        }

        public void ButtonBuyTicketPackQuick()
        {
            // The quick purchase uses the first ticket pack in the settings.
            Tickets balancedTickets = _staticData.GetSettings().tickets.items.FirstOrDefault();
            BuyTicketsPack(balancedTickets.packAmount, balancedTickets.realPrice);
        }

        public void BuyTicketsPack(int amount, int price)
        {
            // NoticeBuyTicketPack is passed to the shop as the purchase callback.
            MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.BuyTicketsPack(true, amount, NoticeBuyTicketPack);
        }

        private void NoticeBuyTicketPack()
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy,
                $"{Localization.CheckKey("TK_BUY_TICKETSPACK_DESC")}", string.Empty);

            // Strictly greater than: with minTicketsShowPreStart 2, holding exactly 2 tickets
            // leaves IsTicketsOk false.
            _battleContext.IsTicketsOk =
                _playerEntity.GetData().resource_tickets > _staticData.GetSettings().lobby.minTicketsShowPreStart;
        }

        // Callbacks
        //------------------------------------------------------------------------------------
        private void UpdateInBattleContext(CustomPlayerDatas player)
        {
            // Any player data update refreshes the daily-win bonus block, since the win count and
            // rank come from that data.
            CheckShowBonusDailyWin();
        }

        public void RegisterEventProfileContext()
        {
            // Each call adds every handler again, so calls must pair with
            // UnregisterEventProfileContext; OnEnable registers and OnDisable unregisters.
            ActionSelectPreStartCamouflage += OnSelectPreStartCamouflage;
            _lobbySceneManager.ActionClickButtonBattleContextDisable += PressStartBattle;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.LobbyNotificationsModel
                .ActionUpdateNotifications += UpdateNotificiations;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel
                .ActionBuyCamouflage += OnBoughtWeaponCamouflage;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel
                .ActionBuyCamouflage += OnBoughtEquipmentCamouflage;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel
                .ActionBuyCamouflageOther += OpenWindowBuyWeaponCamouflageOther;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel
                .ActionBuyCamouflageOther += OpenWindowBuyArmorCamouflageOther;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionStartSquadBattle +=
                StartJoinMatch;
            MonoBehaviourSingleton<GameEnvironment>.Instance.AdvertisementModel.ActionBattleRewardVideoFinish +=
                StartBattle;
                
            // These three subscriptions use fields set by ActivateInBattleContextController, so
            // registering before activation would dereference null.
            _playerEntity.ActionUpdateData += UpdateInBattleContext;
            _squadEntity.ActionReadyRoomsSquadData += UpdateListRoomJoin;
            _timersEnity.ActionTickOneSecond += OnTickTimers;
        }

        public void UnregisterEventProfileContext()
        {
            ActionSelectPreStartCamouflage -= OnSelectPreStartCamouflage;
            // This runs from OnDisable and OnDestroy, which can happen before activation or while
            // the scene is torn down, hence the null checks throughout.
            if (_lobbySceneManager != null)
            {
                _lobbySceneManager.ActionClickButtonBattleContextDisable -= PressStartBattle;
            }

            // Skips every singleton access when the environment has no instance.
            if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
            {
                if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null)
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.LobbyNotificationsModel
                        .ActionUpdateNotifications -= UpdateNotificiations;
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel
                        .WeaponCamouflageModel.ActionBuyCamouflage -= OnBoughtWeaponCamouflage;
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel
                        .ArmorCamouflageModel.ActionBuyCamouflage -= OnBoughtEquipmentCamouflage;
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel
                        .WeaponCamouflageModel.ActionBuyCamouflageOther -= OpenWindowBuyWeaponCamouflageOther;
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel
                        .ArmorCamouflageModel.ActionBuyCamouflageOther -= OpenWindowBuyArmorCamouflageOther;
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel
                        .ActionStartSquadBattle -= StartJoinMatch;
                }

                // _playerEntity, _squadEntity and _timersEnity are null if
                // ActivateInBattleContextController never ran, so each is checked first.
                MonoBehaviourSingleton<GameEnvironment>.Instance.AdvertisementModel.ActionBattleRewardVideoFinish -=
                    StartBattle;
                // Removing a delegate that was never added leaves the event unchanged, so the
                // repeat call from OnDestroy after OnDisable does nothing harmful.
                if (_playerEntity != null)
                    _playerEntity.ActionUpdateData -= UpdateInBattleContext;
                if (_squadEntity != null)
                    _squadEntity.ActionReadyRoomsSquadData -= UpdateListRoomJoin;
                if (_timersEnity != null)
                    _timersEnity.ActionTickOneSecond -= OnTickTimers;
            }
        }

        /// <summary>
        /// Confirmation dialog for a weapon camouflage bought from outside the normal flow; only
        /// the confirm action buys, by the given upaint id.
        /// </summary>
        private void OpenWindowBuyWeaponCamouflageOther(string upaint)
        {
            MsgInfo.Open(Localization.CheckKey("TK_BUY_CAMOUFLAGE_TITLE"),
                Localization.CheckKey("TK_BUY_EQUIPMENTCAM_DESC"),
                () =>
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel
                        .BuyCamouflage(upaint);
                }, noAction: null, okButton: "");
        }

        /// <summary>
        /// Same dialog for armour camouflage; the confirm action buys through the armour camouflage
        /// model.
        /// </summary>
        private void OpenWindowBuyArmorCamouflageOther(string upaint)
        {
            MsgInfo.Open(Localization.CheckKey("TK_BUY_CAMOUFLAGE_TITLE"),
                Localization.CheckKey("TK_BUY_EQUIPMENTCAM_DESC"),
                () =>
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel
                        .BuyCamouflage(upaint);
                }, noAction: null, okButton: "");
        }

        // Logic methods
        //------------------------------------------------------------------------------------
        private void OnEnable()
        {
            // _battleContext is set only by ActivateInBattleContextController, so enabling before
            // that does nothing, not even subscribing.
            if (_battleContext == null)
                return;

            RegisterEventProfileContext();

            // The pre-start window always reopens on the weapon tab.
            _battleContext.CurrentPreStartTab = PreStartBattleTabState.weapon;
            ResetSubmenu();
            CheckBuyTicketsAnimation();
            _lobbySceneManager.SetActivePanelBuyTickets(null);
            // OnEnableWindowLobby makes SelectTabSubMenu prefer the mode saved in the player's
            // last battle choice over the death-match id passed here.
            SelectTabSubMenu(InBattleTabState.DeathMatch, SwipeDirection.OnEnableWindowLobby);
            _battleContext.InitRankedMatchWindow();
            
            // Joinable battles are only requested when the squad entity reports live squad
            // battles.
            if (_squadEntity.GetLiveSquadBattlesList().Count > 0)
            {
                _squadEntity.GetSquadBattlesToJoin();
            }
                
            // If the tab selection above created no battle button, one is built now; OnDisable
            // clears Items, so each enable starts from an empty list.
            if (_battleContext.Items.Count == 0)
            {
                SetupButtonBattle();
            }
        }
        /// <summary>
        /// Stops the blinking battle button, hides the battle button, unsubscribes and clears the
        /// view items so the next OnEnable rebuilds them.
        /// </summary>
        private void OnDisable()
        {
            if (_lobbySceneManager != null)
            {
                _lobbySceneManager.DownPanelController.SetActiveBlinkInBattleButton(false);
            }

            if (_battleContext != null)
            {
                _battleContext.IsShowBattonBattle = false;
            }

            UnregisterEventProfileContext();
            if (_battleContext != null)
                _battleContext.Items.Clear();
        }
        private void OnDestroy()
        {
            // Covers destruction without a prior disable; after OnDisable the second unsubscribe
            // does nothing.
            UnregisterEventProfileContext();
        }

        private int GetMoveForSwipe(SwipeDirection direction)
        {
            // Left, Up and every other direction give +1; Down and Right give -1. Both ShowWindow
            // and ChooseRoom add this value to an index and wrap around.
            var move = 1;
            if (direction == SwipeDirection.Down || direction == SwipeDirection.Right)
                move = -move;
            return move;
        }

        public void ShowWindow(SwipeDirection direction)
        {
            // Swipes are ignored while the pre-start window is open.
            if (_battleContext.CurrentInBattleTab == InBattleTabState.PreStart)
                return;

            if (direction == SwipeDirection.Left || direction == SwipeDirection.Right)
            {
                var move = GetMoveForSwipe(direction);
                var selectIndex = 0;
                var max = _listTabsSubmenu.Count;
                if (max > 0)
                {
                    // Finds the shown mode by idContainer. Example with three tabs: at index 2 a
                    // Left swipe gives 3, which wraps to 0; at index 0 a Right swipe gives -1,
                    // which wraps to 2. A missing match (-1) plus a Left swipe lands on 0.
                    selectIndex = _listTabsSubmenu.FindIndex(f => f.idContainer == CurrentModeWindow.ToString());
                    selectIndex += move;
                    if (selectIndex < 0)
                        selectIndex = max - 1;
                    if (selectIndex >= max)
                        selectIndex = 0;
                }
                // The index is passed as idTab, which works because ResetSubmenu gives each tab an
                // idTab equal to its position.
                SelectTabSubMenu(selectIndex, direction);
            }

            if (direction == SwipeDirection.Up || direction == SwipeDirection.Down)
            {
                // Vertical swipes change the room inside the current mode instead of the tab.
                ChooseRoom(direction);
            }
        }

        private void ChooseRoom(SwipeDirection direction)
        {
            var move = GetMoveForSwipe(direction);
            var selectIndex = 0;
            var max = _operationsList.Count;
            if (max > 0)
            {
                // Join mode tracks its own selection; every other mode uses CurrentTabRoomDeath.
                if (CurrentModeWindow != TypeWindowInBattle.JOIN_MATCH)
                {
                    if (CurrentTabRoomDeath != null)
                        selectIndex = _operationsList.FindIndex(f => f.Id == CurrentTabRoomDeath.Id);
                }
                else
                {
                    if (CurrentTabRoomJoin != null)
                        selectIndex = _operationsList.FindIndex(f => f.Id == CurrentTabRoomJoin.Id);
                }

                // Example with four rooms: from index 0, Down adds -1 and wraps to 3; from index
                // 3, Up adds 1 and wraps to 0.
                selectIndex += move;
                if (selectIndex < 0)
                    selectIndex = max - 1;
                if (selectIndex >= max)
                    selectIndex = 0;
            }

            // With an empty room list, index 0 is passed and SelectTabRoomMenu just hides the
            // battle button.
            SelectTabRoomMenu(selectIndex, direction);
        }

        private void ResetSubmenu()
        {
            // Tabs are rebuilt from scratch; idTab takes the count before each add, giving 0, 1
            // and 2 in this order.
            _listTabsSubmenu.Clear();
            _listTabsSubmenu.Add(new TabsSubMenu
            {
                idTab = _listTabsSubmenu.Count,
                idContainer = TypeWindowInBattle.DEATH_MATCH.ToString(),
                nameTab = Localization.CheckKey($"TK_DEATH_MATCH_NAME"),
                TabType = SubTabType.death_match,
            });
            _listTabsSubmenu.Add(new TabsSubMenu
            {
                idTab = _listTabsSubmenu.Count,
                idContainer = TypeWindowInBattle.SQUAD_MATCH.ToString(),
                nameTab = Localization.CheckKey($"TK_SQUAD_MATCH_NAME"),
                TabType = SubTabType.squad_match,
            });
            _listTabsSubmenu.Add(new TabsSubMenu
            {
                idTab = _listTabsSubmenu.Count,
                idContainer = TypeWindowInBattle.JOIN_MATCH.ToString(),
                nameTab = Localization.CheckKey($"TK_JOIN_MATCH_NAME"),
                TabType = SubTabType.join_match,
            });

            // The view gets the full tab list before the per-tab lock state below is applied by
            // idTab.
            _battleContext.AddItemsSubMenu(_listTabsSubmenu);

            // Squad tab is open only for clan members; -1 is passed when the tab cannot be found.
            TabsSubMenu tab = _listTabsSubmenu.Find(f => f.idContainer == TypeWindowInBattle.SQUAD_MATCH.ToString());
            _battleContext.SetInfoSubMenu(IsInClan(), tab != null ? tab.idTab : -1);
            // No RANKED_MATCH tab is added above, so this lookup returns null and -1 is passed as
            // the tab id.
            tab = _listTabsSubmenu.Find(f => f.idContainer == TypeWindowInBattle.RANKED_MATCH.ToString());
            var minRankedRank = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().rankedMatch.minStartLevel;
            int playerRank = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel();
            var isNeedMastering = _playerEntity.IsMaxAnyMastering();
            bool isLockedByRank = minRankedRank > playerRank;
            // Ranked stays locked unless the player has maxed some mastering and has reached
            // minStartLevel; the open flag sent is the inverse of this.
            bool locker = !isNeedMastering || isLockedByRank;
            _battleContext.SetInfoSubMenu(!locker, tab != null ? tab.idTab : -1);
            tab = _listTabsSubmenu.Find(f => f.idContainer == TypeWindowInBattle.JOIN_MATCH.ToString());
            // Join tab follows the same clan rule as the squad tab.
            _battleContext.SetInfoSubMenu(IsInClan(), tab != null ? tab.idTab : -1);
            // Called with its default argument, so the badges of this screen's tabs are refreshed.
            UpdateNotificiations();
        }

        /// <summary>
        /// After a bought armour camouflage, a notice is shown and the pre-start window is rebuilt
        /// on the equipment tab so the new item appears.
        /// </summary>
        private void OnBoughtEquipmentCamouflage(ArmoryCamouflagesBalanceData camouflageBalancData)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy, string.Format("{0} {1}",
                Localization.CheckKey("TK_BUY_EVENT_DESC"), Localization.CheckKey(camouflageBalancData.name)), string.Empty);
            _battleContext.InitPreStartBattleWindow();
            _battleContext.FillPreStartBattleItems(PreStartBattleTabState.equipment);
        }

        /// <summary>
        /// Weapon counterpart: the pre-start window is rebuilt on the weapon tab.
        /// </summary>
        private void OnBoughtWeaponCamouflage(WeaponCamouflagesBalanceData camouflageBalancData)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy, string.Format("{0} {1}",
                Localization.CheckKey("TK_BUY_EVENT_DESC"), Localization.CheckKey(camouflageBalancData.name)), string.Empty);
            _battleContext.InitPreStartBattleWindow();
            _battleContext.FillPreStartBattleItems(PreStartBattleTabState.weapon);
        }

        public void SelectPreStartBattleTab(PreStartBattleTabState tabState)
        {
            // Public entry never forces a rebuild, so clicking the tab already shown does nothing.
            SelectPreStartBattleTab(tabState, false);
        }
        private void SelectPreStartBattleTab(PreStartBattleTabState tabState, bool isInitSelect = false)
        {
            // isInitSelect bypasses this early return; ShowPreStartBattleWindow uses it to rebuild
            // even when the tab did not change.
            if (_battleContext.CurrentPreStartTab == tabState && isInitSelect == false)
                return;

            _battleContext.InitPreStartBattleWindow(tabState);
            _battleContext.FillPreStartBattleItems(tabState);
            // The scroll reset runs as a coroutine because it has to wait until the end of the
            // frame.
            ResetPreStartScrollRect();
        }

        public void SelectTabSubMenu(InBattleTabState tab, SwipeDirection direction)
        {
            // Relies on InBattleTabState values matching tab positions, since the enum is cast
            // straight to idTab.
            SelectTabSubMenu((int)tab, direction);
        }

        public void SelectTabSubMenu(int idTab, SwipeDirection direction)
        {
            // Null when no tab has this id, which ends in the error log below.
            TabsSubMenu tab = _listTabsSubmenu.Find(f => f.idTab == idTab);
            PlayerBattleChoose savedChoose = _playerEntity.GetBattleChoose();

            // On lobby open the saved mode wins over idTab; if the saved mode has no tab, tab
            // becomes null and the error is logged.
            if (savedChoose != null && direction == SwipeDirection.OnEnableWindowLobby)
            {
                tab = _listTabsSubmenu.Find(f => f.idContainer == savedChoose.modeBattle.ToString());
            }
            if (tab != null)
            {
                // Reference comparison: choosing the tab already shown does nothing, unless
                // ClosePreStartBattleWindow cleared _currentTabSubmenu first.
                if ((object)tab != (object)_currentTabSubmenu)
                {
                    SetTabSubMenu(tab.idTab);
                    // None and OnEnableWindowLobby show the mode at once; any other direction
                    // plays the swipe first and shows the mode in its completion callback.
                    if (direction == SwipeDirection.None || direction == SwipeDirection.OnEnableWindowLobby)
                    {
                        ShowWindowMode(tab);
                    }
                    else
                    {
                        // DefaultNone works out the swipe side by comparing the new id with the
                        // current tab's numeric state: a larger id slides Right, otherwise Left.
                        if (direction == SwipeDirection.DefaultNone)
                            direction = idTab > (int)_battleContext.CurrentInBattleTab ? SwipeDirection.Right : SwipeDirection.Left;
                        _lobbySceneManager.DirectionSwipeBattle(direction, () => { ShowWindowMode(tab); });
                    }
                }
            }
            else
            {
                Debug.LogError("tab is null");
            }
        }

        /// <summary>
        /// Returns -1 when no tab is shown, for example right after ClosePreStartBattleWindow
        /// cleared it.
        /// </summary>
        public int GetSelectedSubmenuId()
        {
            int id = -1;
            if (_currentTabSubmenu != null)
                id = _currentTabSubmenu.idTab;
            return id;
        }

        private void ResetPreStartScrollRect()
        {
            // ugly hack
            StartCoroutine(ResetPreStartScrollRectRoutine());
        }

        private IEnumerator ResetPreStartScrollRectRoutine()
        {
            // Waits until the end of the frame so the view has filled the pre-start items before
            // the scroll is touched.
            yield return new WaitForEndOfFrame();
            // Setting a different value first makes the final assignment of 0 a real change even
            // when the position was already 0.
            if (_battleContext.ScrollPositionPreStartItems == 0f)
            {
                _battleContext.ScrollPositionPreStartItems = 0.01f; // force refresh
            }

            _battleContext.ScrollPositionPreStartItems = 0f;
        }

        private void ShowWindowMode(TabsSubMenu tab)
        {
            // Order matters: the current tab and mode are set before the switch below, because
            // FillAndSelectOperations and SetupButtonBattle branch on CurrentModeWindow.
            _currentTabSubmenu = tab;
            CurrentModeWindow = Utils.ParseEnum(tab.idContainer, TypeWindowInBattle.DEATH_MATCH);
            // The tab id is cast back to the view's tab state, which is what ShowWindow checks
            // against PreStart.
            _battleContext.CurrentInBattleTab = (InBattleTabState) tab.idTab;
            _lobbySceneManager.MainContext.UpdateBackgroundImage(CurrentModeWindow);

            switch (CurrentModeWindow)
            {
                // The lock text prefers the rank reason. Example: minStartLevel 10 and rank 7 give
                // the need-rank text followed by 10; rank 12 without any maxed mastering gives the
                // mastering title; otherwise the text is empty and the window is unlocked.
                case TypeWindowInBattle.RANKED_MATCH:
                    int minStartLevel = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().rankedMatch.minStartLevel;
                    int playerRank = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel();
                    var isNeedMastering = _playerEntity.IsMaxAnyMastering();
                    bool isLockedByRank = minStartLevel > playerRank;
                    var lockKey = $"{(isLockedByRank ? $"{Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper()} {minStartLevel}" : !isNeedMastering ? Localization.CheckKey("TK_NEED_RANKED_MASTERING_TITLE") : string.Empty)}";
                    var locker = !isNeedMastering || isLockedByRank;
                    _battleContext.SetActiveWindowLock(locker, lockKey, isLockedByRank);
                    // Ranked mode has no room list, so the button is built directly.
                    SetupButtonBattle();
                    break;
                case TypeWindowInBattle.DEATH_MATCH:
                case TypeWindowInBattle.SQUAD_MATCH:
                case TypeWindowInBattle.JOIN_MATCH:
                    // Death match is always open; squad and join modes are locked for players
                    // without a clan.
                    var closeJoinWindow =
                        !IsInClan() && CurrentModeWindow != TypeWindowInBattle.DEATH_MATCH;
                    _battleContext.SetActiveWindowLock(closeJoinWindow,
                        closeJoinWindow ? Localization.CheckKey("TK_NEED_CLAN_NAME") : "", false);
                    // Rooms are rebuilt and selected even when the window is locked; the squad and
                    // death room builders read IsWindowLocked set just above.
                    FillAndSelectOperations();
                    break;
            }
        }

        private void FillAndSelectOperations()
        {
            // In join mode the battle button is shown only when there is at least one joinable
            // battle.
            if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH)
                _battleContext.IsShowBattonBattle = _listRoomsJoin.Count > 0;
                
            // The list is rebuilt first, since every selection below looks rooms up in it.
            InitOperationsList();

            PlayerBattleChoose savedChoose = _playerEntity.GetBattleChoose();
            if (CurrentModeWindow == TypeWindowInBattle.SQUAD_MATCH)
            {
                List<RoomsBalanceData> masteredRooms = new List<RoomsBalanceData>();
                List<MasteringDeserializeData> playerMastering = _playerEntity.GetData().mastering;
                foreach (var mastering in playerMastering)
                {
                    // Uses <= here, unlike the strict < used in activation. _roomsBalanceDataList
                    // holds one room per location, so this usually finds at most one room.
                    List<RoomsBalanceData> rooms = _roomsBalanceDataList.FindAll(f => f.location == mastering.mapid && f.unlockExp <= mastering.exp);
                    if (rooms.Count > 0)
                    {
                        // Index of the room with the highest unlockExp among the matches.
                        int maxRoomIndex = rooms.FindIndex(f => f.unlockExp == rooms.Max(u => u.unlockExp));
                        if (maxRoomIndex != -1)
                            masteredRooms.Add(rooms[maxRoomIndex]);
                    }
                }

                if (masteredRooms.Count > 0)
                {
                    // A saved squad location takes priority; if no room has that location, Find
                    // returns null and the fallback below applies.
                    if (savedChoose != null && !string.IsNullOrEmpty(savedChoose.locationMapSquad))
                    {
                        CurrentTabRoomDeath = _operationsList.Find(f => f.Location == savedChoose.locationMapSquad);
                    }
                    else
                    {
                        // Picks the room with the highest unlockLvl not above the player's rank.
                        // Example with rank 6 and rooms at levels 1, 5 and 8: level 1 is taken,
                        // then 5 replaces it, and 8 is skipped. Because of >=, a later room with
                        // an equal level replaces an earlier one.
                        int roundLevel = 0;
                        foreach (RoomsBalanceData room in masteredRooms)
                        {
                            if (room.unlockLvl >= roundLevel && room.unlockLvl <= _playerEntity.GetCurrentRankLevel())
                            {
                                roundLevel = room.unlockLvl;
                                // Find runs at once, so the lambda sees this iteration's room.
                                CurrentTabRoomDeath = _operationsList.Find(f => f.IdS == room.roomId);
                            }
                        }
                    }
                }
            }

            if (CurrentModeWindow == TypeWindowInBattle.DEATH_MATCH)
            {
                // Same rule for death match, using the saved death-match location first.
                if (savedChoose != null && !string.IsNullOrEmpty(savedChoose.locationMapDeath))
                {
                    CurrentTabRoomDeath = _operationsList.Find(f => f.Location == savedChoose.locationMapDeath);
                }
                else
                {
                    int roundLevel = 0;
                    // Walks every location's room, not just mastered ones, using the same
                    // highest-level-within-rank rule.
                    foreach (RoomsBalanceData room in _roomsBalanceDataList)
                    {
                        if (room.unlockLvl >= roundLevel && room.unlockLvl <= _playerEntity.GetCurrentRankLevel())
                        {
                            roundLevel = room.unlockLvl;
                            CurrentTabRoomDeath = _operationsList.Find(f => f.IdS == room.roomId);
                        }
                    }
                }
            }
            // Fallback when no rule chose a room: join mode takes the first (highest-level) entry,
            // other modes the last (lowest-level) one.
            if (CurrentTabRoomDeath == null)
            {
                if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH)
                {
                    CurrentTabRoomJoin = _operationsList.First();
                }
                else
                {
                    CurrentTabRoomDeath = _operationsList.Last();
                }
            }

            // The Id sent on is the index in the freshly sorted list; join mode falls back to 0
            // when nothing is selected.
            var idRoom = CurrentModeWindow != TypeWindowInBattle.JOIN_MATCH
                ? CurrentTabRoomDeath.Id
                : CurrentTabRoomJoin != null
                    ? CurrentTabRoomJoin.Id
                    : 0;
            // Direction None builds the button at once instead of waiting for a swipe animation.
            SelectTabRoomMenu(idRoom, SwipeDirection.None);
        }


        private void OnSelectPreStartCamouflage(PreStartBattleTabState preStartTabType, string camouflageId)
        {
            _battleContext.SelectPreStartCamouflage(preStartTabType, camouflageId);
        }

        /// <summary>
        /// Runs once a second while subscribed: refreshes both tournament timers, the daily-bonus
        /// countdown, and the join-time state of the shown button.
        /// </summary>
        private void OnTickTimers()
        {
            _battleContext.MonthCupTimer = _tournamentsModel.GetTournamentTime(TournamentId.PLAYER_MONTH_TOURNAMENT);
            _battleContext.WeekCupTimer = _tournamentsModel.GetTournamentTime(TournamentId.PLAYER_WEEK_TOURNAMENT);

            var dailyWinBonusState = _playerEntity.GetDailyWinBonusState();

            // Only the Full state shows a countdown; CheckShowBonusDailyWin hides the static bonus
            // text in that state.
            if (dailyWinBonusState == DailyWinBonusState.Full)
            {
                if (_playerEntity.GetData() != null)
                    _battleContext.DailyWinBonusText =
                        $"{Localization.CheckKey("TK_DAILY_WIN_BONUS_TIME_LEFT_NAME")} {_timersEnity.GetMessagesTimeLeftText(_playerEntity.GetData().dailyWinCountResetTime)}"
                            .ToLower();
            }

            // In join mode the remaining join time changes every second, so the first button is
            // matched to its room tab by name and rechecked.
            if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH && _battleContext.Items.Count > 0)
            {
                var battonBattle = _battleContext.Items.First();
                if (_battleContext.ItemsTabMap.Count > 0)
                {
                    var res = _battleContext.ItemsTabMap.Find(f => f.IdS == battonBattle.NameBandleMap);
                    if (res != null)
                    {
                        CheckedLockedForTime(battonBattle, res);
                    }
                }
            }
        }

        private void SetTabSubMenu(int idTab)
        {
            // Both the strip position and the highlight are keyed by idTab, so both calls take the
            // same id.
            PanelSubMenu.InitCenterPosition(idTab, _listTabsSubmenu.Count);
            _battleContext.SetColorSubmenu(idTab);
        }

        /// <summary>
        /// idTab here is a room Id, meaning the room's position in the sorted _operationsList, not
        /// a mode tab id.
        /// </summary>
        public void SelectTabRoomMenu(int idTab, SwipeDirection direction)
        {
            if (_operationsList.Count > 0)
            {
                // Any non-empty room list makes the battle button visible; only an empty list
                // hides it.
                _battleContext.IsShowBattonBattle = true;
                ItemTabBattleMapData battleMapData = _operationsList.Find(f => f.Id == idTab);
                if (battleMapData != null)
                {
                    if (CurrentModeWindow != TypeWindowInBattle.JOIN_MATCH)
                    {
                        // A changed room plays the swipe and rebuilds the button when it
                        // completes. For None the button is rebuilt immediately, before the
                        // assignment below, so callers passing None set the selection beforehand,
                        // as FillAndSelectOperations does.
                        if (idTab != CurrentTabRoomDeath.Id)
                            _lobbySceneManager.DirectionSwipeBattle(direction, SetupButtonBattle);
                        if (direction == SwipeDirection.None)
                            SetupButtonBattle();
                        CurrentTabRoomDeath = battleMapData;
                    }
                    else
                    {
                        // Join mode also swipes when nothing was selected yet.
                        if (CurrentTabRoomJoin == null || idTab != CurrentTabRoomJoin.Id)
                            _lobbySceneManager.DirectionSwipeBattle(direction, SetupButtonBattle);
                        if (direction == SwipeDirection.None)
                            SetupButtonBattle();
                        CurrentTabRoomJoin = battleMapData;
                    }

                    // Highlights the chosen room tab in the view.
                    SetTabRoomMenu(idTab);
                }
                else
                {
                    Debug.LogError("tab is null");
                }
            }
            else
            {
                _battleContext.IsShowBattonBattle = false;
            }
        }

        /// <summary>
        /// Handler for the scene manager's battle button event; the order of the guards below
        /// decides whether a press is ignored, sent to the pre-start window, or starts a battle.
        /// </summary>
        private void PressStartBattle()
        {
            // A battle start already in progress ignores further presses.
            if (_isStartedBattle)
                return;

            if (_battleContext.IsWindowLocked)
                return;

            // A first press opens the pre-start window when the player has it enabled and the
            // button is playable; join mode never shows it. A press made while that window is open
            // passes this check and starts the battle.
            if (CurrentModeWindow != TypeWindowInBattle.JOIN_MATCH &&
                _battleContext.CurrentInBattleTab != InBattleTabState.PreStart &&
                _playerEntity.IsShowPreStartBattleWindow() && _currentButtonBattle.IsShowPlay)
            {
                Debug.Log("IsShowPreStartBattleWindow");
                ShowPreStartBattleWindow();
                return;
            }

            // Set before any asynchronous work so repeated presses are ignored until a path resets
            // it.
            _isStartedBattle = true;

            if (CurrentModeWindow == TypeWindowInBattle.DEATH_MATCH ||
                CurrentModeWindow == TypeWindowInBattle.RANKED_MATCH ||
                CurrentModeWindow == TypeWindowInBattle.SQUAD_MATCH)
            {
                // The button the view holds now is what StartBattle and StartBattleResult use.
                _cachedButtonBattleItem = _battleContext.Items.FirstOrDefault();
                if (_cachedButtonBattleItem == null)
                {
                    // The in-battle flag is cleared so later presses still work.
                    Debug.LogErrorFormat("StartDeathMatch. _cachedButtonBattleItem == null!");
                    _isStartedBattle = false;
                    return;
                }

                StartBattle();
            }
            else if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH)
            {
                Debug.Log("JOIN_MATCH");
                // Refreshes the joinable list at most once per SecondsWaitForUpdateGetBattleSquad
                // seconds. StartJoinMatch is the handler subscribed to this model's
                // ActionStartSquadBattle; inside the wait the cached list is used directly.
                if (_timersEnity.UnixTimeNow() - _lastTimeSecondsWaitForUpdateGetBattleSquad >
                    MonoBehaviourSingleton<GameEnvironment>.Instance.SecondsWaitForUpdateGetBattleSquad)
                {
                    Debug.Log("CheckValidationsJoinMatch 1");
                    _lastTimeSecondsWaitForUpdateGetBattleSquad = (int) _timersEnity.UnixTimeNow();
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.StartSquadBattle();
                }
                else
                {
                    StartJoinMatch(0, _listRoomsJoin);
                }
            }
            else
            {
                Debug.LogError("PressStartBattle battle mode not set");
            }
        }

        private void ShowPreStartBattleWindow()
        {
            // No battle starts here, so the flag set by earlier presses is cleared.
            _isStartedBattle = false;
            LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(true);
            _battleContext.IsShowBattonBattle = false;
            _lobbySceneManager.SetActivePanelBuyTickets(false);

            // Marks the pre-start state so swipes are ignored and the next press goes through.
            _battleContext.CurrentInBattleTab = InBattleTabState.PreStart;

            WeaponCamouflagesBalanceData activeWeaponCamouflage = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeaponCamouflage();
            ArmoryCamouflagesBalanceData activeArmoryCamouflage = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmoryCamouflage();
            bool isUnlockedWeaponCamouflage = activeWeaponCamouflage != null;
            bool isUnlockedArmorCamouflage = activeArmoryCamouflage != null;
            var isEnoughTicketsPreStartBattle = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.IsEnoughTicketsPreStartBattle();

            // Opens the first missing item: no active weapon camouflage gives weapon, else no
            // armour camouflage gives equipment, else too few tickets gives tickets, else weapon.
            // The true argument forces a rebuild even when the tab is unchanged.
            SelectPreStartBattleTab(!isUnlockedWeaponCamouflage ? PreStartBattleTabState.weapon :
                                    !isUnlockedArmorCamouflage  ? PreStartBattleTabState.equipment :
                                    !isEnoughTicketsPreStartBattle ? PreStartBattleTabState.tickets :
                                                                    PreStartBattleTabState.weapon,
                                                                    true);
        }

        private void StartJoinMatch(int res, List<RoomsSquad> listRoom)
        {
            Debug.Log("StartJoinMatch");
            // The first view item, or null when the view has none.
            _cachedButtonBattleItem = _battleContext.Items.Count > 0 ? _battleContext.Items[0] : null;
            // Without a button item or a selected join room with an id, nothing can be joined, so
            // the "no battles" dialog is shown and the flag is cleared.
            if (_cachedButtonBattleItem == null || CurrentTabRoomJoin == null || string.IsNullOrEmpty(CurrentTabRoomJoin.IdS))
            {
                MsgInfo.Open(Localization.CheckKey("TK_NO_AVAILABLE_BATTLES_TITLE"),
                    Localization.CheckKey("TK_NO_AVAILABLE_BATTLES_DESC"), () => { }, () => { }, "");
                _isStartedBattle = false;
                return;
            }

            // Refreshes the stored list and room tabs from the list just received; the list is
            // copied, so passing _listRoomsJoin itself is fine.
            UpdateListRoomJoin(listRoom);

            // The button's NameBandleMap holds the room name for join items, which is how the live
            // room is matched.
            RoomsSquad roomJoin = listRoom.Find(f => f.name == _cachedButtonBattleItem.NameBandleMap);
            if (listRoom.Count <= 0 || roomJoin == null)
            {
                MsgInfo.Open(Localization.CheckKey("TK_ERRORJOINBATTLE_NAME"),
                    Localization.CheckKey("TK_ERRORJOINBATTLEEND_DESC"), () => { }, () => { }, "");
                CurrentTabRoomJoin = null;

                _isStartedBattle = false;
                return;
            }

            RoomsBalanceData roomBalance =
                _roomsBalanceDataList.Find(f => f.roomId == roomJoin.level);
            if (roomBalance != null)
            {
                // The join limit is half of maxSquadPlayers: with 10, a room with 5 places taken
                // is full and one with 4 continues to StartBattle.
                if (roomJoin.places >= (roomBalance.maxSquadPlayers * 0.5f))
                {
                    MsgInfo.Open(Localization.CheckKey("TK_ERRORJOINBATTLE_NAME"),
                        Localization.CheckKey("TK_ERRORJOINBATTLEFULL_DESC"), () => { }, () => { }, "");
                    _isStartedBattle = false;
                }
                else
                {
                    StartBattle();
                }
            }
            else
            {
                // A room whose level matches no balance entry is silently dropped and the flag
                // cleared.
                _isStartedBattle = false;
            }
        }

        private void StartBattle()
        {
            // Join items depend only on IsCanJoin, set by CheckedLockedForTime; other items must
            // be neither rank-locked nor mastering-locked.
            var isCanGo = _cachedButtonBattleItem.IsJoin
                ? _cachedButtonBattleItem.IsCanJoin
                : !_cachedButtonBattleItem.IsLockedMap && !_cachedButtonBattleItem.IsLockedMastering;
            if (isCanGo)
            {
                // The only resource check is energy; see CheckValidateResourses.
                if (!CheckValidateResourses(_cachedButtonBattleItem))
                {
                    // The energy dialog is offered only on mobile, with a reward video ready and
                    // the player at or above energyShowLevel; otherwise the generic energy handler
                    // is opened with the needed amount.
                    if (Application.isMobilePlatform
                        && MonoBehaviourSingleton<GameEnvironment>.Instance.AdvertisementModel.IsRewardVideoReady
                        && _playerEntity.GetCurrentRankLevel() >= _staticData.GetSettings().advertisement.energyShowLevel)
                    {
                        long seconds = 0;
                        Lobby roomsBalanceData = _staticData.GetSettings().lobby;
                        // Missing energy times the unit price: with energyMax 50, current 20 and
                        // price 2, 30 are missing and the refill costs 60. At full energy nothing
                        // is missing and no dialog opens.
                        var excessEnergy = roomsBalanceData.energyMax - _resoursesEntity.GetCulculateEnergy(ref seconds);
                        var price = excessEnergy * roomsBalanceData.energyRestoreRealPrice;
                        if (excessEnergy > 0)
                        {
                            MsgBattleEnergyResp.Open($"{price}",
                                $"{_resoursesEntity.GetCulculateEnergy(ref seconds)}",
                                (float) _resoursesEntity.GetCulculateEnergy(ref seconds) /
                                (float) _staticData.GetSettings().lobby.energyMax, () =>
                                {
                                    // Refill: not enough premium currency opens the shop prompt,
                                    // otherwise energy is restored; the battle does not start from
                                    // this dialog.
                                    if (_resoursesEntity.GetCurrencyReal() < price)
                                    {
                                        _lobbySceneManager.OpenWindowNotEnoughResourceReal();
                                    }
                                    else
                                    {
                                        _resoursesEntity.RestoreEnergy();
                                    }
                                }, () =>
                                {
                                    // The video route finishes through
                                    // ActionBattleRewardVideoFinish, which is subscribed to
                                    // StartBattle, so the same cached item is retried after the
                                    // video.
                                    MonoBehaviourSingleton<GameEnvironment>.Instance.AdvertisementModel
                                        .StartShowBattleRewardVideo();
                                }, () => { });
                        }
                    }
                    else
                    {
                        _lobbySceneManager.MainContextController.OnEnergyClick(_cachedButtonBattleItem.IntStaminaMap);
                    }

                    // Every path that lacks energy clears the flag, whatever the dialog outcome.
                    _isStartedBattle = false;
                }
                else
                {
                    // Only death match counts toward the location bonus, and the count rises
                    // before the battle request is sent.
                    if (_cachedButtonBattleItem.WindowBattle == TypeWindowInBattle.DEATH_MATCH)
                    {
                        _playerEntity.GetData().IncreaseLocationBonusCount(_cachedButtonBattleItem.NameBandleMap);
                    }
                    SendAnalyticsInfo();
                    // StartBattleResult receives the result; the flag stays set until the battle
                    // entity changes it.
                    _battleEntity.StartBattle(_cachedButtonBattleItem, StartBattleResult);
                }
            }
            else
            {
                _isStartedBattle = false;
            }
        }

        private void StartBattleResult(BattleType battleType, string mapId, string mapLocation)
        {
            // Stores the last battle first, because the energy analytics below read its level name
            // and mode.
            _battleEntity.SaveLastBattle(battleType, mapId, mapLocation);
            _playerEntity.CachePlayerProgress(_cachedButtonBattleItem);
            
            // Paint uses are spent whatever the energy debit returns; energy analytics and quest
            // progress are sent only when DebitEnergy returns true.
            DebitEquipmentAndWeaponResourses();
            int minus = _cachedButtonBattleItem.IntStaminaMap;
            if (_resoursesEntity.DebitEnergy(minus))
            {
                CustomEventDelegate.OnEvent(new CEAnalyticsResources
                {
                    flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
                    amount = _cachedButtonBattleItem.IntStaminaMap,
                    resourceCurrency = AnalyticsResoucesCurrency.energy,
                    itemId = _battleEntity.GetLastBattleData().levelName,
                    itemType = _battleEntity.GetLastBattleModeAnalytics()
                });

                // Squad battles count toward the squad energy quest, every other type toward the
                // general one, by the energy spent.
                CustomEventDelegate.OnEvent(
                    new CEQuests()
                    {
                        QuestEventType = battleType == BattleType.squadmatch
                            ? QuestEventType.SQUAD_BATTLE_ENERGY_SPEND_DAY
                            : QuestEventType.BATTLE_ENERGY_SPEND_DAY,
                        Count = minus
                    });
            }
        }

        private void SendAnalyticsInfo()
        {
            // Tutorial analytics by battles already played: 0, 1 and 2 send fixed event names; 3
            // to 6 send a numbered name, so 3 gives "23_4BattleStart" and 6 gives
            // "23_7BattleStart". From 7 on nothing is sent.
            int battlesCount = _playerEntity.GetBattlesCount();

            if (battlesCount == 0)
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                        {{"16_0FirstBattleStart", null}}
                });
            if (battlesCount == 1)
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                        {{"20_0SecondBattleStart", null}}
                });
            if (battlesCount == 2)
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                        {{"22_0ThirdBattleStart", null}}
                });
            if (battlesCount >= 3 && battlesCount <= 6)
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        {
                            string.Format("23_{0}BattleStart", battlesCount + 1), null
                        }
                    }
                });
        }

        private bool CheckValidateResourses(ButtonBattleItemContextLobby battle)
        {
            long seconds = 0;
            // Energy must be at least the battle cost; equal is enough. The seconds output of the
            // energy calculation is not used here.
            bool checkStamina = _resoursesEntity.GetCulculateEnergy(ref seconds) >= battle.IntStaminaMap;
            return checkStamina;
        }

        private void DebitEquipmentAndWeaponResourses()
        {
            // Spends one camouflage use on the active weapon and on the active armour, each only
            // when it has uses left.
            CustomPlayerDatas data = _playerEntity.GetData();

            // weapon paint uses
            var currentWeapon = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeapon();
            if (currentWeapon != null && currentWeapon.paintLeft > 0)
            {
                // The stored count becomes the current count minus one: 3 uses left become 2.
                int minus = currentWeapon.paintLeft - 1;
                data.SetCountBattleWeaponPaint(minus, currentWeapon.weaponId);
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel
                    .SpendCamouflage();
            }

            // equipment paint uses
            var currentEquipment = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmory();
            if (currentEquipment != null && currentEquipment.paintLeft > 0)
            {
                int minus = currentEquipment.paintLeft - 1;
                data.SetCountBattleArmorPaint(minus, currentEquipment.armorId);
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel
                    .SpendCamouflage();
            }
        }

        private void UpdateListRoomJoin(List<RoomsSquad> listRoom)
        {
            // Copied so later changes to the caller's list do not reach this controller.
            _listRoomsJoin = new List<RoomsSquad>(listRoom);

            // Outside join mode the list is only stored; it is read when the join tab is next
            // shown.
            if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH)
            {
                _battleContext.IsShowBattonBattle = _listRoomsJoin.Count > 0;
                InitOperationsList();
                int idRoom = CurrentTabRoomJoin != null ? CurrentTabRoomJoin.Id : 0;
				// Reselects by the current Id with direction None, so the button is rebuilt right
				// away against the new list.
				SelectTabRoomMenu(idRoom, SwipeDirection.None);
			}
		}

        /// <summary>
        /// Rebuilds the room tabs for the current mode; ranked mode adds no rooms.
        /// </summary>
        private void InitOperationsList()
        {
            _operationsList.Clear();

            switch (CurrentModeWindow)
            {
                case TypeWindowInBattle.DEATH_MATCH:
                    AddOperationsDeath();
                    break;
                case TypeWindowInBattle.SQUAD_MATCH:
                    AddOperationsSquad();
                    break;
                case TypeWindowInBattle.JOIN_MATCH:
                    AddOperationsJoin();
                    break;
            }

            if(CurrentTabRoomDeath == null && CurrentModeWindow != TypeWindowInBattle.JOIN_MATCH)
            {
                // Default death/squad selection is taken from insertion order, before the sort
                // below.
                CurrentTabRoomDeath = _operationsList.First();
            }
            
            // Highest unlock level first: levels 1, 5 and 3 become 5, 3 and 1 with Ids 0, 1 and 2.
            // List.Sort is not stable, so rooms with equal levels may swap.
            _operationsList.Sort((x, y) => y.UnlockLevel.CompareTo(x.UnlockLevel));

            var idCounter = 0;
            foreach (var item in _operationsList)
            {
                // Ids are positions after sorting, which ChooseRoom and SelectTabRoomMenu depend
                // on.
                item.Id = idCounter;
                idCounter++;
            }

            _battleContext.AddItemsTabMap(_operationsList);
        }

        private void AddOperationsJoin()
        {
            // One tab per joinable battle whose level matches a balance room; battles without a
            // matching room are skipped.
            int currentRankLevel = _playerEntity.GetCurrentRankLevel();

            foreach (var room in _listRoomsJoin)
            {
                List<RoomsBalanceData> staticRooms = _staticData.GetRoomData().ToList();
                RoomsBalanceData roomdata = staticRooms.Find(f => f.roomId == room.level);
                if (roomdata != null)
                {
                    List<MasteringDeserializeData> playerMastering = _playerEntity.GetData().mastering;
                    // Locked if the rank is too low or no mastering at that location reaches
                    // unlockExp. The players label shows places over half the squad size, for
                    // example "3/5" for 3 places and maxSquadPlayers 10.
                    _operationsList.Add(new ItemTabBattleMapData
                    {
                        IdS = room.name,
                        Label = Localization.CheckKey(roomdata.roomName),
                        UnlockLevel = roomdata.unlockLvl,
                        IsShowPlayers = true,
                        IsChoose = false,
                        IsLocked = currentRankLevel < roomdata.unlockLvl ||
                                   !playerMastering.Exists(f => f.mapid == roomdata.location &&
                                                                f.exp >= roomdata.unlockExp),
                        LabelPlayers = $"{room.places}/{roomdata.maxSquadPlayers * 0.5f}"
                    });
                }
            }
        }

        /// <summary>
        /// Works from the full static room data rather than _roomsBalanceDataList, taking the
        /// highest-unlockExp room of each location.
        /// </summary>
        private void AddOperationsSquad()
        {
            int currentRankLevel = _playerEntity.GetCurrentRankLevel();
            List<RoomsBalanceData> staticRooms = _staticData.GetRoomData().ToList();
            staticRooms.Sort((roomX, roomY) => roomX.unlockExp.CompareTo(roomY.unlockExp));
            List<MasteringDeserializeData> playerMastering = _playerEntity.GetData().mastering;
            var uniqueLocationsList = staticRooms.Select(y => y.location).Distinct();
            foreach (var type in uniqueLocationsList)
            {
                // After the ascending sort, Last is the location's hardest room.
                RoomsBalanceData roomdata = staticRooms.FindAll(f => f.location == type).Last();
                // Squad tabs are also locked while the mode window is locked, unlike join tabs.
                _operationsList.Add(new ItemTabBattleMapData
                {
                    IdS = roomdata.roomId,
                    Label = Localization.CheckKey(roomdata.roomName),
                    UnlockLevel = roomdata.unlockLvl,
                    IsShowPlayers = false,
                    IsChoose = false,
                    IsLocked = currentRankLevel < roomdata.unlockLvl ||
                               _battleContext.IsWindowLocked ||
                               !playerMastering.Exists(f => f.mapid == roomdata.location &&
                                                            f.exp >= roomdata.unlockExp),
                    Location = roomdata.location
                });
            }
        }

        /// <summary>
        /// One tab per room in _roomsBalanceDataList; the location bonus is shown only for unlocked
        /// rooms with bonus battles left.
        /// </summary>
        private void AddOperationsDeath()
        {
            int currentRankLevel = _playerEntity.GetCurrentRankLevel();
            foreach (var roomData in _roomsBalanceDataList)
            {
                LocationsDeserializeData userLocationData = _playerEntity.GetData().locations.Find(location => location.id == roomData.roomId);
                bool isLocked = currentRankLevel < roomData.unlockLvl || _battleContext.IsWindowLocked;
                bool isShowLocationBonus = false;
                if (!isLocked)
                {
                    // && binds tighter than ||: no player record with a positive
                    // bonusBattlesNumber shows the bonus; with a record, bonusBattlesNumber 3 and
                    // count 1 leave 2, which shows it, while count 3 leaves 0, which hides it.
                    if (userLocationData == null && roomData.bonusBattlesNumber > 0 || 
                        userLocationData != null && (roomData.bonusBattlesNumber - userLocationData.count) > 0)
                    {
                        isShowLocationBonus = true;
                    }
                }
                // Factors become rounded percentages: moneyFactorAdd 0.15 gives "+15%".
                _operationsList.Add(new ItemTabBattleMapData
                {
                    IdS = roomData.roomId,
                    Label = Localization.CheckKey(roomData.roomName),
                    UnlockLevel = roomData.unlockLvl,
                    IsShowPlayers = false,
                    IsChoose = false,
                    IsLocked = isLocked,
                    Location = roomData.location,
                    IsShowLocationBonus = isShowLocationBonus,
                    MoneyBonusText = $"+{Mathf.RoundToInt(roomData.moneyFactorAdd * 100)}%",
                    RankBonusText = $"+{Mathf.RoundToInt(roomData.pointsFactorAdd * 100)}%"
                });
            }
        }

        //------------------------------------------------------------------------------------
        private void SetupButtonBattle()
        {
            // Builds the battle button for the selected room of the current mode; ranked mode has
            // its own setup.
            ItemTabBattleMapData battleMapData = null;
            RoomsBalanceData roomData = null;
            switch (CurrentModeWindow)
            {
                case TypeWindowInBattle.DEATH_MATCH:
                    battleMapData = CurrentTabRoomDeath;
                    // Death match looks the room up in the per-location list, squad match in the
                    // full static data.
                    roomData = _roomsBalanceDataList.Find(f => f.roomId == CurrentTabRoomDeath.IdS);
                    CheckShowBonusDailyWin();
                    SetButtonBattleWithRooms(battleMapData, roomData);
                    break;
                case TypeWindowInBattle.RANKED_MATCH:
                    SetButtonBattleRanked();
                    break;
                case TypeWindowInBattle.SQUAD_MATCH:
                    battleMapData = CurrentTabRoomDeath;
                    roomData = _staticData.GetRoomData().ToList().Find(f => f.roomId == CurrentTabRoomDeath.IdS);
                    SetButtonBattleWithRooms(battleMapData, roomData);
                    break;
                case TypeWindowInBattle.JOIN_MATCH:
                    if (CurrentTabRoomJoin != null)
                        battleMapData = _operationsList.Find(f => f.IdS == CurrentTabRoomJoin.IdS);
                    // Falls back to the first join tab when the saved one has disappeared.
                    if (_operationsList.Count > 0 && battleMapData == null)
                        battleMapData = _operationsList.First();
                    // battleMapData is null when the join list is empty, and no room is looked up
                    // then.
                    RoomsSquad roomJoin = battleMapData != null ? _listRoomsJoin.Find(f => f.name == battleMapData.IdS) : null;
                    if(roomJoin != null)
                        roomData = _staticData.GetRoomData().ToList().Find(f => f.roomId == roomJoin.level);
                    // The join selection is replaced with what was found, possibly null, and the
                    // button is built only when a room exists.
                    CurrentTabRoomJoin = battleMapData;
                    if (CurrentTabRoomJoin != null)
                        SetButtonBattleWithRooms(battleMapData, roomData);
                    break;
            }
        }

        private void SetButtonBattleRanked()
        {
            // The ranked button sits on the right, mirrored against the room button's position and
            // angle.
            var pos = new Vector3(155, 31, -35);
            var au = new Vector3(0, 22, 0);
            _lobbySceneManager.MainContext.ButtonBattlePosition = pos;
            _lobbySceneManager.MainContext.ButtonBattleEulerAngles = au;

            _lobbySceneManager.MainContext.IsButtonBattleRanked = true;
            _currentButtonBattle.IsRankedMatch = true;
            _battleContext.IsShowBattonBattle = true;
            _lobbySceneManager.SetActivePanelBuyTickets(false);

            _currentButtonBattle.WindowBattle = TypeWindowInBattle.RANKED_MATCH;
            _currentButtonBattle.ModeBattle = BattleType.ratingmatch;
            _currentButtonBattle.NameMap =
                $"{Localization.CheckKey("TK_RANKED_SINGLE_TITLE").ToLower()}";
            _currentButtonBattle.NameLocation = string.Empty;
            _currentButtonBattle.ButtonTitle = $"{Localization.CheckKey("TK_INBATTLE_NAME").ToUpper()} ";
            _currentButtonBattle.NameBandleMap = string.Empty;
            _currentButtonBattle.StaminaMap =
                $"-{_staticData.GetSettings().rankedMatch.energyPrice}";
            // Ranked cost and player count come from the ranked settings, not from a room.
            _currentButtonBattle.IntStaminaMap = _staticData.GetSettings().rankedMatch.energyPrice;
            _currentButtonBattle.PlayersMap =
                $"{_staticData.GetSettings().rankedMatch.maxPlayers}";

            _currentButtonBattle.IsShowPlay = true;
            _currentButtonBattle.IsShowLocationBonus = false;
            _battleContext.CreateButtonBattle(_currentButtonBattle);

            // The choice is saved only when the mode's tab is open, the button is playable and the
            // window is unlocked. MapId is not set by this method, so the value from the last room
            // setup is saved.
            if (!_battleContext.ItemsSubMenu.Find(f => f.IdS == _currentButtonBattle.WindowBattle.ToString()).IsClose &&
                _currentButtonBattle.IsShowPlay && !_battleContext.IsWindowLocked)
            {
                _playerEntity.SetPLayerBattleChoose(_currentButtonBattle.MapId, CurrentModeWindow);
            }

            // Layout groups are rebuilt after the button content changes.
            StartCoroutine(Utils.RebuildLayoutGroups(_lobbySceneManager.TargetBattle.GetComponent<RectTransform>(),
                true));
        }

        private void SetButtonBattleWithRooms(ItemTabBattleMapData battleMapData, RoomsBalanceData roomData)
        {
            // Both the tab and its balance room are required; otherwise the button is not rebuilt
            // and keeps its previous state.
            if (battleMapData == null || roomData == null)
            {
                Debug.LogErrorFormat("SetButtonBattleUsual. battleMapData or roomData == null. wtf?");
                return;
            }
            // Room buttons sit on the left, mirrored against the ranked position.
            var pos = new Vector3(-155, 31, -35);
            var au = new Vector3(0, -22, 0);
            _lobbySceneManager.MainContext.ButtonBattlePosition = pos;
            _lobbySceneManager.MainContext.ButtonBattleEulerAngles = au;

            _lobbySceneManager.MainContext.IsButtonBattleRanked = false;
            _currentButtonBattle.IsRankedMatch = false;
            _lobbySceneManager.SetActivePanelBuyTickets(null);

            var playerRankId = _playerEntity.GetCurrentRankLevel();
            var playerModePointsBallance = _playerEntity.GetAllRankPoints();
            MasteringDeserializeData userMastering =
                _playerEntity.GetData().mastering.Find(f => f.mapid == roomData.location);
            List<RoomsBalanceData> rooms = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData()
                .ToList().FindAll(f => f.location == roomData.location);
            ValuesMasteringSlader sliderMastering = Utils.GetDiffMastering(rooms, userMastering);
            bool isLockedMap = playerRankId < roomData.unlockLvl;
            // Mastering locks only outside death match, and never when the map is already
            // rank-locked, so the rank reason is the one shown.
            bool isLockedMastering = CurrentModeWindow != TypeWindowInBattle.DEATH_MATCH &&
                                        (userMastering == null || userMastering.exp < roomData.unlockExp) &&
                                        !isLockedMap;
            // isCommandMode is true for DEATH_MATCH and picks the TK_INBATTLE_NAME title and the
            // deathmatch type; other modes get the command-battle title and type.
            bool isCommandMode = CurrentModeWindow == TypeWindowInBattle.DEATH_MATCH;
            string title = isCommandMode ? "TK_INBATTLE_NAME" : "TK_INCOMMANDBATTLE_NAME";
            BattleType modeBattle = isCommandMode ? BattleType.deathmatch : BattleType.commandmatch;
            int rankId = roomData.unlockLvl;
            RanksBalanceData modesBalanceData = _staticData.GetRanksDataFromLvl(rankId);

            _currentButtonBattle.MapId = roomData.roomId;
            _currentButtonBattle.NameBandleMap = battleMapData.IdS;
            _currentButtonBattle.NameMap = battleMapData.Label.ToLower();
            _currentButtonBattle.ButtonTitle = $"{Localization.CheckKey(title).ToUpper()} ";
            // VIP players pay the fixed VIP price instead of the room's energy price, both in the
            // label and in the number StartBattle checks.
            _currentButtonBattle.StaminaMap =
                $"-{(MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip() ? _staticData.GetSettings().battle.vipMaxEnergyBattlePrice : roomData.energyPrice)} ";
            _currentButtonBattle.IntStaminaMap = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip() ? _staticData.GetSettings().battle.vipMaxEnergyBattlePrice : roomData.energyPrice;
            _currentButtonBattle.PlayersMap = $"{roomData.maxPlayers}";
            _currentButtonBattle.DifficultyMap = $"{rankId}";
            _currentButtonBattle.WindowBattle = CurrentModeWindow;
            _currentButtonBattle.ModeBattle = modeBattle;
            _currentButtonBattle.IsLockedMap = isLockedMap;
            _currentButtonBattle.IsLockedMastering = isLockedMastering;

            // Mastering progress shows only while owned points are below the border; the slider is
            // owned points over the border.
            _currentButtonBattle.IsShowMastering = sliderMastering.diffPointBorder < sliderMastering.diffBorders;
            _currentButtonBattle.IsCommandModeMap = isCommandMode;
            _currentButtonBattle.MasteringOwnedPoints = sliderMastering.diffPointBorder;
            _currentButtonBattle.MasteringMaxPoints = sliderMastering.diffBorders;
            _currentButtonBattle.MasteringPointsSlider = (float) sliderMastering.diffPointBorder /
                                                         sliderMastering.diffBorders;
            int masteringStarsCount = Utils.GetMasteringSliderValue(rooms, userMastering);
            _currentButtonBattle.MasteringStarCount = masteringStarsCount;
            _currentButtonBattle.MasteringStarSprite =
                _lobbySceneManager.spritesLobbyContainer.GetIconStar(masteringStarsCount);
            // Rank-locked rooms show the needed rank with its icon and the player's points against
            // that rank's exp, for example 450 of 1000 giving a slider of 0.45; otherwise the
            // mastering text and empty values are used.
            _currentButtonBattle.LockedMapText =
                !isLockedMap
                    ? Localization.CheckKey("TK_NEEDMASTERING_NAME").ToUpper()
                    : $"{Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper()} {rankId}";
            _currentButtonBattle.LockedMapChevronSprite =
                !isLockedMap ? null : Utils.GetRankIconByLevel(rankId);
            _currentButtonBattle.LockedMapExpSlider =
                !isLockedMap ? 0 : (float) playerModePointsBallance / modesBalanceData.exp;
            _currentButtonBattle.LockedMapExpText =
                !isLockedMap ? string.Empty : $"{playerModePointsBallance}/{modesBalanceData.exp}";
            _currentButtonBattle.IconRoomMap =
                _lobbySceneManager.spritesLobbyContainer.GetIconPreviewMap(roomData.roomIcon);

            _currentButtonBattle.TextLocationBonus = string.Empty;
            _currentButtonBattle.TextMoneyBonus = string.Empty;
            _currentButtonBattle.TextPointsBonus = string.Empty;

            _currentButtonBattle.IsJoin = false;
            _currentButtonBattle.IsCanJoin = true;
            // Play shows only when neither lock applies; PressStartBattle checks this before
            // opening the pre-start window.
            _currentButtonBattle.IsShowPlay = !isLockedMap && !isLockedMastering;
            _currentButtonBattle.NameLocation = roomData.location;

            bool locker = isLockedMap || isLockedMastering;
            if (!locker)
            {
                // Attention arrows are shown for playable rooms while the player has played 3
                // battles or fewer.
                if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() <= 3)
                {
                    _currentButtonBattle.IsShowAttentionArrows = true;
                }
                else
                {
                    _currentButtonBattle.IsShowAttentionArrows = false;
                }
            }
            else
            {
                _currentButtonBattle.IsShowAttentionArrows = false;
            }


            _battleContext.ShowButtonBattleCamouflagesTab(_currentButtonBattle, locker);
            // Join buttons also get the time-limit check before being handed to the view.
            if (CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH && _battleContext.ItemsTabMap.Count != 0)
            {
                var res = _battleContext.ItemsTabMap.Find(f => f.IdS == _currentButtonBattle.NameBandleMap);
                if (res != null)
                {
                    CheckedLockedForTime(_currentButtonBattle, res);
                }
            }

            _battleContext.CreateButtonBattle(_currentButtonBattle);

            // Saves the location as the player's last choice under the same conditions as the
            // ranked setup.
            if (!_battleContext.ItemsSubMenu.Find(f => f.IdS == _currentButtonBattle.WindowBattle.ToString()).IsClose &&
                _currentButtonBattle.IsShowPlay && !_battleContext.IsWindowLocked)
            {
                _playerEntity.SetPLayerBattleChoose(_currentButtonBattle.NameLocation, CurrentModeWindow);
            }

            StartCoroutine(Utils.RebuildLayoutGroups(_lobbySceneManager.TargetBattle.GetComponent<RectTransform>(),
                true));
        }

        private void CheckedLockedForTime(ButtonBattleItemContextLobby currentButtonBattle, ItemTabBattleMapData itemTab)
        {
            // IsJoin is set before the room lookup, so even when the live room is not found the
            // item is treated as a join item.
            currentButtonBattle.IsJoin = !currentButtonBattle.IsLockedMap && !currentButtonBattle.IsLockedMastering;

            // Looks the button's room name up among the squad entity's active battles.
            RoomsSquad roomJoin =
                _squadEntity.GetActiveSquadBattlesList().Find(f => f.name == currentButtonBattle.NameBandleMap);
            Battle battleBalance = _staticData.GetSettings().battle;
            long currentServerTimeSeconds = _timersEnity.GetServerTimeSeconds();
            if (roomJoin == null)
            {
                Debug.LogErrorFormat("CheckedLockedForTime. Error: roomJoin == null for idS: {0}",
                    currentButtonBattle.NameBandleMap);
                return;
            }

            // An ended battle disables joining and locks its tab; otherwise the remaining time
            // drives the slider against battleDuration times the joinable part.
            if (roomJoin.liveEndTime < currentServerTimeSeconds)
            {
                currentButtonBattle.IsCanJoin = false;
                currentButtonBattle.IsShowPlay = false;
                currentButtonBattle.LockedMapText = $"{Localization.CheckKey("TK_BATTLEJOINENDS_NAME").ToUpper()}";
                itemTab.IsLocked = true;
            }
            else
            {
                currentButtonBattle.IsCanJoin = true;
                currentButtonBattle.LockedMapText = $"{Localization.CheckKey("TK_INCOMMANDBATTLE_NAME").ToUpper()}";
                currentButtonBattle.LockedMapExpSlider = (roomJoin.liveEndTime - currentServerTimeSeconds) /
                                                         (battleBalance.battleDuration *
                                                          battleBalance.joinableDurationPartSquad);
                // The label uses the two-digit fields at positions 1 and 2 of the
                // Utils.TimeToFormat result for the remaining seconds.
                int[] ar = Utils.TimeToFormat((int) (roomJoin.liveEndTime - currentServerTimeSeconds));
                currentButtonBattle.LockedMapExpText = $"{ar[1]:00}:{ar[2]:00}";
            }
        }

        private void CheckShowBonusDailyWin()
        {
            var rewards = _staticData.GetSettings().rewards;
            var neededBonusCount = rewards.dailyBonusWinsCount;
            var neededMinLevel = rewards.dailyBonusWinMinLevel;
            var playerBonusCount = _playerEntity.GetData().dailyWinCount;

            var dailyWinBonusState = _playerEntity.GetDailyWinBonusState();

            // LowRank hides the whole block; in Full only the static text is hidden and
            // OnTickTimers writes the countdown.
            var isShowBonus = dailyWinBonusState != DailyWinBonusState.LowRank;
            _battleContext.IsShowDailyWinBonus = isShowBonus;
            if (isShowBonus)
            {
                switch (dailyWinBonusState)
                {
                    case DailyWinBonusState.Show:
                        _battleContext.IsShowDailyWinBonusText = true;
                        // Shows the wins still needed: dailyBonusWinsCount 3 and dailyWinCount 1
                        // give "x2"; multipliers are shown as percentages, so 0.2 becomes "20%".
                        _battleContext.DailyWinBonusText =
                            $"{Localization.CheckKey("TK_BONUS_DAILY_WIN_TITLE")}{": "}x{(neededBonusCount - playerBonusCount)}".ToLower();
                        _battleContext.DailyWinMoneyBonus =
                            $"{rewards.dailyBonusWinMoneyMultiplier * 100f}%";
                        _battleContext.DailyWinRankBonus =
                            $"{rewards.dailyBonusWinRankMultiplier * 100f}%";
                        break;
                    case DailyWinBonusState.Full:
                        _battleContext.IsShowDailyWinBonusText = false;
                        break;
                }
            }
        }

        private void UpdateNotificiations(StateTypeLobby stateTypeLobby = StateTypeLobby.InBattleContextLobby)
        {
            // Notifications for other lobby screens are ignored; the default value lets
            // ResetSubmenu call this without an argument.
            if (stateTypeLobby != StateTypeLobby.InBattleContextLobby)
                return;

            LobbyNotificationsModel notificationsModel = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel
                .LobbyNotificationsModel;
            List<SubTabType> tabs = notificationsModel.GetSubTabsByLobbyState(stateTypeLobby);
            foreach (var tabType in tabs)
            {
                // A tab type the view lacks is logged as a warning and skipped.
                SubMenuContextData tab = _battleContext.ItemsSubMenu.Find(f => f.TabType == tabType);
                if (tab == null)
                {
                    Debug.LogWarningFormat(
                        "InBattleContextController->UpdateNotificiations. Warning: tab == null for tabType: {0}",
                        tabType);
                    continue;
                }

                int count = notificationsModel.GetNotificationsCount(tabType);
                // Sets both the badge flag and the count shown for the tab.
                tab.IsMessage = count > 0;
                tab.IdCountMessage = count;
            }
        }
    }
