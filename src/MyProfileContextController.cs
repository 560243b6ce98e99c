/*
 * Drives the lobby profile screen. It builds a ring of sub-tabs: public chat, profile and
 * tournaments, plus achievements and daily quests when their level thresholds fit within the max
 * rank. It switches between these tabs with swipe animations and fills the MyProfileContextLobby
 * view with data from the GameEnvironment services. ActivateMyProfileContextController must run
 * first, because it caches the services and thresholds that OnEnable, RegisterEvents and the tab
 * builders read. While the component is enabled it listens to achievement, quest, player, timer,
 * offer, chat and tournament events and pushes each change into the view, and OnDisable removes
 * the same handlers. A one-second tick refreshes the offer, quest, chat and tournament countdowns
 * and restores free chat messages once server time passes the stored deadline.
 */
using DG.Tweening;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Event subscriptions follow the Unity lifecycle: they are added in OnEnable and removed in
/// OnDisable, so the panel reacts to game events only while it is active.
/// </summary>
public class MyProfileContextController : MonoBehaviour
{
    /// <summary>
    /// Its characterLimit is set during activation from the same lobby setting that
    /// SendPublicChatMessage later uses as its upper length bound.
    /// </summary>
    public InputField ChatInputField;
    /// <summary>
    /// Centred on the selected tab's index within the current tab count by SetupSubmenuItem.
    /// </summary>
    public SetCenterPositionSubMenu PanelSubMenu;
    /// <summary>
    /// Gets a new sprite each time UpdateOfferItem finds an in-app pack for the offer it picked.
    /// </summary>
    public Image ImageOffer;

    /// <summary>
    /// These service references stay null until ActivateMyProfileContextController runs. OnEnable
    /// and RegisterEvents dereference several of them, so activation must come first.
    /// </summary>
    private IAchievementManager _achievementManager;
    private IQuestManager _questManager;
    /// <summary>
    /// Replaced by UpdateProfileContext whenever the player data changes, so the chat and timer
    /// logic always read the latest snapshot.
    /// </summary>
    private CustomPlayerDatas _playerData;
    private ISquad _squad;
    private IChatEntity _chat;
    private IPlayerEntity _player;
    private ITickable _timers;
    private IResourcesEntity _resourcesEntity;
    private IStaticData _staticData;
    private MyProfileContextLobby _profileContext;
    private LobbySceneManager _lobbySceneManager;
    /// <summary>
    /// Ordered tab ring rebuilt on each enable. Each tab's idTab equals its index in this list,
    /// because ResetSubmenu assigns Count just before each Add.
    /// </summary>
    private List<TabsSubMenu> _listTabsSubMenu = new List<TabsSubMenu>();
    private TabsSubMenu _currentTabProfile;
    /// <summary>
    /// Holds the tab that was active before the last switch. GoToSubTab uses it to tell when the
    /// user has left the public chat.
    /// </summary>
    private TabsSubMenu _lastTabProfile;
    private AdvertisementModel _adverisementModel;
    private TournamentsModel _tournamentsModel;
    /// <summary>
    /// Reset on each enable so that ShowTournament initialises the tournament buttons once per
    /// enable.
    /// </summary>
    private bool _isInitedTournamentsButtonsFlag;
    private int _maxChatMessageLength;
    private string _offerId;
    /// <summary>
    /// The in-app pack id of the offer on display. OnPurchaseOffer looks it up in the in-app data
    /// when the player buys.
    /// </summary>
    private string _offerIdInap;
    /// <summary>
    /// The tournament shown when the tournaments tab opens without an explicit id. ShowTournament
    /// and ClickTop5Tournament update it.
    /// </summary>
    private TournamentId _currentTournament = TournamentId.PLAYER_DAY_TOURNAMENT;
    /// <summary>
    /// Purchase debounce. This holds the earliest Time.time at which a purchase click is accepted.
    /// A click at 10.2 s moves it to 11.2 s with the default one-second delay.
    /// </summary>
    private float _lastClickTimestamp;
    private float _clickDelay = 1f;

    /// <summary>
    /// Rank thresholds from the player settings. A tab exists only when its threshold is at or
    /// below the max rank, and it is locked while the player's rank is below the threshold.
    /// </summary>
    private int _minLevelShowAchievements;
    private int _minLevelDailyQuests;

    /// <summary>
    /// These start as empty lambdas so they can be invoked without a null check even when nothing
    /// is subscribed.
    /// </summary>
    public System.Action ActionSubmenuItemClick = () => { };
    public System.Action ActionPublicChatOpened = () => { };
    public System.Action ActionPublicChatClosed = () => { };

    private void OnEnable()
    {
        // Clearing the flag makes the next ShowTournament rebuild the tournament buttons for this
        // enable.
        _isInitedTournamentsButtonsFlag = false;
        RegisterEvents();
        UpdateOfferItem();

        // _lobbySceneManager is set only by activation. When it is non-null, the video ad button
        // alpha is synced with the current readiness, because the readiness event may have fired
        // while the panel was hidden.
        if (_lobbySceneManager != null)
        {
            OnRewardVideoReady(_adverisementModel.IsRewardVideoReady);
        }

        // ResetSubmenu creates new tab objects, so the reference check in GoToSubTab does not skip
        // the selection that follows even though the old current tab is still stored.
        ResetSubmenu();
        // Index 1 is always the profile tab, because ResetSubmenu adds chat, profile and
        // tournaments in that order. Passing None suppresses ActionSubmenuItemClick for this
        // automatic selection.
        SelectSubmenuItem(1, FingerGestures.SwipeDirection.None);
    }

    /// <summary>
    /// Each handler added here has a matching removal in UnregisterEvents. Without that pairing,
    /// every enable would stack another copy of each handler.
    /// </summary>
    private void RegisterEvents()
    {
        GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications += UpdateNotificiations;

        GameEnvironment.Instance.AchievementManager.ActionUpdateAchievement += OnUpdateAchievement;             //Обновляем ачивментс   
        GameEnvironment.Instance.AchievementManager.ActionCompleteAchievement += OnUpdateAchievement;
        GameEnvironment.Instance.AchievementManager.ActionAwardAchievement += OnUpdateAchievement;
        GameEnvironment.Instance.QuestsManager.ActionAwardQuest += OnUpdateQuest;
        GameEnvironment.Instance.QuestsManager.ActionUpdateQuest += OnUpdateQuest;
        GameEnvironment.Instance.QuestsManager.ActionRefreshQuests += RefreshQuests;

        // Keeps _playerData pointing at the newest data object whenever the player data is
        // updated.
        GameEnvironment.Instance.Player.ActionUpdateData += UpdateProfileContext;

        //Обновитель игры - чат можно отправка, турниры, оффер
        GameEnvironment.Instance.Timers.ActionTickOneSecond += OnTickSecondTimers;
        // A wallet change re-runs the offer selection, which may pick a different random offer.
        GameEnvironment.Instance.Player.ActionWalletUpdate += UpdateOfferItem;
        GameEnvironment.Instance.OfferModel.ActionSetupOffer += OnSetupOffer;
        // StartPublicMessaging delivers the chat history, and SendPublicMessage reports the result
        // code for a message this client sent.
        GameEnvironment.Instance.NetProvider.EventsAgregator.StartPublicMessagingEvent.ResponseSuccess += OnStartPublicMessaging;
        GameEnvironment.Instance.NetProvider.EventsAgregator.SendPublicMessageEvent.ResponseSuccess += OnGetResultSendPublicMessage;

        _adverisementModel.ActionRewardVideoReady += OnRewardVideoReady;
        _tournamentsModel.ActionUpdateTournamentsData += OnUpdateTournamentData;
        _chat.ActionPublicMessageBroadcast += GetChatMessage;
    }

    /// <summary>
    /// When no GameEnvironment instance exists, nothing is removed. The LobbyModel, advertisement
    /// and tournaments references are null-checked before their handlers are removed.
    /// </summary>
    private void UnregisterEvents()
    {
        if (!GameEnvironment.HasInstance)
            return;

        if (GameEnvironment.Instance.LobbyModel != null)
        {
            GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications -= UpdateNotificiations;
        }

        GameEnvironment.Instance.AchievementManager.ActionUpdateAchievement -= OnUpdateAchievement;             //Обновляем ачивментс   
        GameEnvironment.Instance.AchievementManager.ActionAwardAchievement -= OnUpdateAchievement;
        GameEnvironment.Instance.AchievementManager.ActionCompleteAchievement -= OnUpdateAchievement;
        GameEnvironment.Instance.QuestsManager.ActionAwardQuest -= OnUpdateQuest;
        GameEnvironment.Instance.QuestsManager.ActionUpdateQuest -= OnUpdateQuest;
        GameEnvironment.Instance.QuestsManager.ActionRefreshQuests -= RefreshQuests;

        GameEnvironment.Instance.Player.ActionUpdateData -= UpdateProfileContext;
        GameEnvironment.Instance.Timers.ActionTickOneSecond -= OnTickSecondTimers;
        GameEnvironment.Instance.Player.ActionWalletUpdate -= UpdateOfferItem;
        GameEnvironment.Instance.OfferModel.ActionSetupOffer -= OnSetupOffer;
        GameEnvironment.Instance.NetProvider.EventsAgregator.StartPublicMessagingEvent.ResponseSuccess -= OnStartPublicMessaging;
        GameEnvironment.Instance.NetProvider.EventsAgregator.SendPublicMessageEvent.ResponseSuccess -= OnGetResultSendPublicMessage;
        _chat.ActionPublicMessageBroadcast -= GetChatMessage;

        if (_adverisementModel != null)
        {
            _adverisementModel.ActionRewardVideoReady -= OnRewardVideoReady;
        }

        if (_tournamentsModel != null)
        {
            _tournamentsModel.ActionUpdateTournamentsData -= OnUpdateTournamentData;
        }
    }

    private void OnDisable()
    {
        // Mirrors OnEnable, so the handlers are only attached while the panel is active.
        UnregisterEvents();
    }

    /// <summary>
    /// Every service is read from GameEnvironment.Instance rather than from the arguments. For the
    /// visibility flags, if minLevelAchievements is 5 and the max rank is 30, the achievements tab
    /// is enabled; if it is 99, the tab is disabled.
    /// </summary>
    public void ActivateMyProfileContextController(CustomPlayerDatas player, IWeapon weapon, IAchievementManager achievementsManager, ISquad squad)
    {
        _achievementManager = GameEnvironment.Instance.AchievementManager;
        _questManager = GameEnvironment.Instance.QuestsManager;
        _playerData = GameEnvironment.Instance.Player.GetData();
        _squad = GameEnvironment.Instance.Squad;
        _player = GameEnvironment.Instance.Player;
        _timers = GameEnvironment.Instance.Timers;
        _chat = GameEnvironment.Instance.Chat;
        _resourcesEntity = GameEnvironment.Instance.Resources;
        _tournamentsModel = GameEnvironment.Instance.TournamentsModel;
        _adverisementModel = GameEnvironment.Instance.AdvertisementModel;
        _staticData = GameEnvironment.Instance.StaticData;

        Player settings = _staticData.GetSettings().player;
        int maxRank = _staticData.MaxRank();
        _minLevelShowAchievements = settings.minLevelAchievements;
        _minLevelDailyQuests = settings.minLevelDailyQuests;

        Debug.LogFormat("ActivateMyProfileContextController. minLevelAchi:{0}. minLevelQuest: {1}", _minLevelShowAchievements, _minLevelDailyQuests);

        _maxChatMessageLength = _staticData.GetSettings().lobby.chatMessageLength;
        // Keeps the input field's limit equal to the length bound that SendPublicChatMessage
        // validates against.
        ChatInputField.characterLimit = _maxChatMessageLength;
        _lobbySceneManager = LobbySceneManager.Instance;
        _profileContext = _lobbySceneManager.MainContext.MyProfileContextLobby;
        // Each flag tells the view whether that optional tab exists, using the same
        // threshold-versus-max-rank test as ResetSubmenu.
        _profileContext.Init(_minLevelShowAchievements <= maxRank, _minLevelDailyQuests <= maxRank);
        // Seeds the achievement progress bar with completed and maximum counts. Later changes
        // arrive through OnUpdateAchievement.
        _profileContext.UpdateAchievementsProgress(_achievementManager.GetCompletedAchievementsCount(), _achievementManager.GetMaxAchievementsCount());
    }

    public void OnPurchaseOffer()
    {
        // A click is rejected while Time.time is still before the stored timestamp.
        if (Time.time < _lastClickTimestamp)
        {
            return;
        }

        // The timestamp is pushed forward before the pack lookup, so a click whose lookup fails
        // still blocks further clicks for the delay.
        _lastClickTimestamp = Time.time + _clickDelay;

        // The purchase goes through the in-app pack linked to the displayed offer, not through the
        // offer id itself.
        InappsBalanceData pack = _staticData.GetInappsData().Find(f => f.id == _offerIdInap);

        if (pack == null)
        {
            Debug.LogErrorFormat("OnPurchaseOffer. Can't find pack for ID : {0}", _offerIdInap);
            return;
        }
        _lobbySceneManager.GoPurchaseInnap(pack);
    }

    /// <summary>
    /// Goes through the same debounce and lookup path as OnPurchaseOffer.
    /// </summary>
    public void OnClickOffer()
    {
        OnPurchaseOffer();
    }

    /// <summary>
    /// The send runs through a chain of checks. The trimmed text must be non-empty and pass length
    /// validation. The general chat cooldown must have passed. With no free messages left, the
    /// player must pay chatMessagePrice in money. The message is then sent and echoed locally.
    /// </summary>
    public void SendPublicChatMessage()
    {
        // The trimmed text is stored back, so the validation, the network send and the local echo
        // all use the same string.
        _profileContext.ChatMessage = _profileContext.ChatMessage.Trim();
        if (string.IsNullOrEmpty(_profileContext.ChatMessage))
        {
            return;
        }
        if (!Utils.ValidationsSquadSlogan(_profileContext.ChatMessage, 0, _staticData.GetSettings().lobby.chatMessageLength))
        {
            return;
        }
        // Sending requires the current time to be strictly after the chat delay timestamp;
        // equality still blocks.
        if (Time.time <= _chat.GetChatDelayTimestamp(ChatType.GENERAL_CHAT))
        {
            return;
        }
        // When free messages remain, nothing is debited here. The free count is reduced later, in
        // OnGetResultSendPublicMessage, once the server reports result 0.
        if (_playerData.freeChatMessages == 0)
        {
            int price = _staticData.GetSettings().lobby.chatMessagePrice;
            if (_resourcesEntity.GetCurrencyMoney() >= price)
            {
                _resourcesEntity.DebitMoney(price, true);
            }
            else
            {
                _lobbySceneManager.OpenWindowNotEnoughResourceMoney();
                return;
            }
        }

        // Local echo of the message, stamped with local DateTime ticks. GetChatMessage drops
        // broadcasts carrying the player's own uid, so the message is not shown twice.
        msgs tmpMessage = new msgs
        {
            uid = _playerData.id,
            name = _playerData.name,
            text = _profileContext.ChatMessage,
            time = DateTime.Now.Ticks
        };

        _chat.SendPublicMessage(_profileContext.ChatMessage);
        _profileContext.ShowPublicMessage(tmpMessage, isHistoryMessage: false
            , isRememberMessage: true
            );
        // Clearing the view's text after sending empties the input for the next message.
        _profileContext.ChatMessage = string.Empty;
    }

    public void ClickParticipateTournament()
    {
        _lobbySceneManager.MainContext.GoToState(StateTypeLobby.InBattleContextLobby, -1);
        // Player tournaments open the battles tab and all other tournaments open the clan tab of
        // the in-battle context.
        _lobbySceneManager.InBattleContextController.SelectTabSubMenu(_tournamentsModel.IsPlayerTournament(_currentTournament) ? InBattleTabState.BATTLES_TAB : InBattleTabState.CLAN_TAB, FingerGestures.SwipeDirection.None);
    }

    public void ClickTop5Tournament()
    {
        // If both lists are flagged, the squad week tournament wins because it is checked last.
        if (_profileContext.IsTopPlayers)
        {
            _currentTournament = TournamentId.PLAYER_WEEK_TOURNAMENT;
        }
        if (_profileContext.IsTopClans)
        {
            _currentTournament = TournamentId.SQUAD_WEEK_TOURNAMENT;
        }
        // Tab 2 is the tournaments tab. No id is passed, so GoToSubTab shows the
        // _currentTournament chosen just above.
        SelectSubmenuItem(2, FingerGestures.SwipeDirection.DefaultNone);
    }

    public void ClickTopPlayers()
    {
        // The callback fills the top-five player list once the weekly data arrives.
        _tournamentsModel.ReceiveTournamentData(TournamentId.PLAYER_WEEK_TOURNAMENT, true, OnShowTopPlayers);
    }

    public void ClickTopClans()
    {
        _tournamentsModel.ReceiveTournamentData(TournamentId.SQUAD_WEEK_TOURNAMENT, true, OnShowTopSquads);
    }

    public void ClickLastTournament()
    {
        // Toggles last-results mode. Turning it on requests the previous results (isActual false),
        // which skips the award info; turning it off requests current data.
        bool isLast = !_profileContext.IsShowLastTournament;
        _profileContext.IsShowLastTournament = isLast;
        ShowTournament(_currentTournament, !isLast);
    }

    public void ClickVideoAd()
    {
        MsgShowAdvertisement.Open(Localization.CheckKey("TK_ADVERTISEMENT_VIDEO_TITLE"),
            Localization.CheckKey("TK_ADVERTISEMENT_VIDEO_DESC"), _staticData.GetSettings().advertisement.goldRewardOK,
            () =>
            {
                _lobbySceneManager.AdvertisementManager.StartShowRewardVideo();
                // The button is hidden as soon as the video starts. OnRewardVideoReady fades it
                // back in when a new video is ready.
                _profileContext.VideoAdButtonAlpha = 0f;
            }, () => { });
    }

    public void ChooseTabByArrow(bool isNext)
    {
        // The next arrow maps to a Left swipe, which ShowWindow treats as +1.
        FingerGestures.SwipeDirection directionTemp = isNext ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
        ShowWindow(directionTemp);
    }

    /// <summary>
    /// Moves one step around the tab ring with wrap-around. With 5 tabs, Left from tab 4 gives 5,
    /// which wraps to 0. Right from tab 0 gives -1, which wraps to 4. With no current tab, the step
    /// starts from 0.
    /// </summary>
    public void ShowWindow(FingerGestures.SwipeDirection direction)
    {
        int idTab = _currentTabProfile != null ? _currentTabProfile.idTab : 0;
        int reverse = (direction == FingerGestures.SwipeDirection.Left) ? 1 : -1;
        idTab += reverse;

        if (idTab == -1)
        {
            idTab = _listTabsSubMenu.Count - 1;
        }

        if (idTab == _listTabsSubMenu.Count)
        {
            idTab = 0;
        }
        SelectSubmenuItem((short)idTab, direction);
    }

    public void SelectTabSubMenu(int idTab)
    {
        SelectSubmenuItem(idTab, FingerGestures.SwipeDirection.DefaultNone);
    }

    /// <summary>
    /// Logs an error and does nothing when the ring has no tab of that type, for example
    /// achievements whose threshold exceeds the max rank.
    /// </summary>
    public void SelectTabSubMenu(SubTabType subTabType)
    {
        TabsSubMenu tab = _listTabsSubMenu.Find(f => f.TabType == subTabType);
        if (tab == null)
        {
            Debug.LogErrorFormat("MyProfileContextController->SelectTabSubMenu. Error: no sub for type: {0}", subTabType);
            return;
        }
        int reverse = _currentTabProfile != null ? tab.idTab - _currentTabProfile.idTab : 0;
        // A target to the right of the current tab swipes Left. An equal, lower or missing current
        // index swipes Right.
        FingerGestures.SwipeDirection direction = reverse > 0 ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
        GoToSubTab(tab, direction);
    }

    /// <summary>
    /// Outside the tournaments tab, it switches to tab 2 and passes the id so the swipe callback
    /// shows that tournament. On the tab already, it shows the tournament directly, and
    /// button-click rules apply.
    /// </summary>
    public void SelectTournament(TournamentId tournamentId, bool isButtonClick = false)
    {
        if (_currentTabProfile == null || _currentTabProfile.TabType != SubTabType.tournaments)
        {
            SelectSubmenuItem(2, FingerGestures.SwipeDirection.DefaultNone, tournamentId);
        }
        else
        {
            ShowTournament(tournamentId, true, isButtonClick);
        }
    }

    public void SelectSubmenuItem(int idTab, FingerGestures.SwipeDirection direction, TournamentId tournamentId = TournamentId.NONE)
    {
        // DefaultNone is resolved by comparing indices. With current tab 1, target 2 gives +1 and
        // swipes Left, while target 0 swipes Right. None is passed through unchanged and
        // suppresses the click event.
        if (direction == FingerGestures.SwipeDirection.DefaultNone)
        {
            int reverse = _currentTabProfile != null ? idTab - _currentTabProfile.idTab : 0;
            direction = reverse > 0 ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
        }
        // A missing id yields null, which GoToSubTab logs and ignores.
        TabsSubMenu tab = _listTabsSubMenu.Find(f => f.idTab == idTab);
        GoToSubTab(tab, direction, tournamentId);
    }

    public int GetCurrentSubmenuId()
    {
        // Returns -1 until a tab has been selected.
        int currentSubmenuId = -1;

        if (_currentTabProfile != null)
        {
            currentSubmenuId = _currentTabProfile.idTab;
        }

        return currentSubmenuId;
    }

    /// <summary>
    /// Selecting the tab already current does nothing. Otherwise the current and previous tabs, the
    /// highlight and the centring change at once. Content loading waits for the swipe animation to
    /// finish and runs only if the view is still shown.
    /// </summary>
    private void GoToSubTab(TabsSubMenu tab, FingerGestures.SwipeDirection direction, TournamentId tournamentId = TournamentId.NONE)
    {
        if (tab == null)
        {
            Debug.LogErrorFormat("MyProfileContextController->GoToSubTab. Error: tab == null!");
            return;
        }

        if (tab == _currentTabProfile)
        {
            return;
        }

        // Only an automatic selection (None) skips the click event. Arrow, swipe and resolved
        // DefaultNone selections raise it.
        if (direction != FingerGestures.SwipeDirection.None)
        {
            ActionSubmenuItemClick();
        }

        _lastTabProfile = _currentTabProfile;
        _currentTabProfile = tab;
        SetupSubmenuItem(tab.idTab);

        // The swipe callback is where each tab type pulls its data, so a tab's content is
        // refreshed every time it is entered.
        _lobbySceneManager.DirectionSwipeSubmenu(direction, () =>
        {
            if (_profileContext.IsShow)
            {
                if (tab.TabType == SubTabType.public_chat)
                {
                    ActionPublicChatOpened();
                } else {
                    // Passes -1 when no tab was active before, so no chat-closed event is raised
                    // on the first selection.
                    CheckPublicChatClosed(_lastTabProfile != null ? _lastTabProfile.idTab : -1, tab.idTab);
                }

                // Any lock overlay from the previous tab is cleared first. The achievements and
                // daily quests cases apply their own lock again if needed.
                _profileContext.DisableLevelLock();
                switch (tab.TabType)
                {
                    case SubTabType.my_profile:
                        // Entering the profile tab reloads the weekly top-players data.
                        ClickTopPlayers();
                        break;
                    case SubTabType.tournaments:
                        {
                            // An explicit id from SelectTournament wins. Otherwise the last
                            // selected tournament is shown.
                            TournamentId tournamentIdToShow = tournamentId == TournamentId.NONE ? _currentTournament : tournamentId;
                            ShowTournament(tournamentIdToShow);
                        }
                        break;

                    case SubTabType.achievements:
                        // The achievement list is filled even when locked. The rank lock overlay
                        // is drawn on top of it.
                        _profileContext.InitAchievements(_achievementManager.GetAchievements());
                        if (_player.GetCurrentRankLevel() < _minLevelShowAchievements)
                        {
                            SetRankLevelLock(_minLevelShowAchievements);
                        }
                        else
                        {
                            _profileContext.DisableLevelLock();
                        }
                        break;
                    case SubTabType.dailyQuests:
                        // Quests are refreshed only when the player's rank meets the threshold. A
                        // locked tab shows just the lock.
                        if (_player.GetCurrentRankLevel() < _minLevelDailyQuests)
                        {
                            SetRankLevelLock(_minLevelDailyQuests);
                        }
                        else
                        {
                            _profileContext.DisableLevelLock();
                            RefreshQuests();
                        }
                        break;
                    default:
                        break;
                }
                // Tells the view which tab is active once the content for this switch has been set
                // up.
                _profileContext.CurrentTab = _currentTabProfile.idTab;
            }
        });
    }

    private void OnStartPublicMessaging(PublicMessagingData messagesData)
    {
        Debug.LogFormat("OnStartPublicMessaging. msgs count = {0}. online = {1}. resultId = {2}", messagesData.msgs.Count, messagesData.online, messagesData.result);
        // The send button is refreshed first, which may also restore free messages whose deadline
        // has passed.
        UpdateSendPublicMessageButton();
        if (messagesData.msgs.Count >= 2)
        {
            // Orders the history by time, oldest first. List.Sort is not stable, so messages with
            // equal times may appear in any order.
            messagesData.msgs.Sort(delegate (msgs x, msgs y)
            {
                return x.time.CompareTo(y.time);
            });
        }

        RestoreChatMessages(messagesData.msgs);
    }

    /// <summary>
    /// Ignores notifications for other lobby states. The default argument lets ResetSubmenu call it
    /// without one. A tab gets a badge flag when its count is above 0, and the count is copied to
    /// the tab.
    /// </summary>
    private void UpdateNotificiations(StateTypeLobby stateTypeLobby = StateTypeLobby.MyProfileContextLobby)
    {
        if (stateTypeLobby != StateTypeLobby.MyProfileContextLobby)
        {
            return;
        }

        LobbyNotificationsModel lobbyNotificationModel = GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel;
        List<SubTabType> subTabsList = lobbyNotificationModel.GetSubTabsByLobbyState(stateTypeLobby);
        foreach (var tabType in subTabsList)
        {
            SubMenuContextData tab = _profileContext.ItemsSubMenu.Find(f => f.TabType == tabType);
            if (tab == null)
            {
                // Occurs when the notification model reports a tab type that this ring did not
                // build.
                Debug.LogWarningFormat("MyProfileContextController->UpdateNotificiations. Warning: tab == null for tabType: {0}", tabType);
                continue;
            }
            int notificationsCount = lobbyNotificationModel.GetNotificationsCount(tabType);
            tab.IsMessage = notificationsCount > 0;
            tab.IdCountMessage = notificationsCount;
        }

        // The achievement and quest icons get their own counters besides the tab badges.
        int achievementsNotificationsCount = lobbyNotificationModel.GetNotificationsCount(SubTabType.achievements);
        _profileContext.SetAchievementsIconNotificationsCount(achievementsNotificationsCount);
        int dailyQuestsNotificationCount = lobbyNotificationModel.GetNotificationsCount(SubTabType.dailyQuests);
        _profileContext.SetDailyQuestsIconNotificationsCount(dailyQuestsNotificationCount);
    }

    private void OnUpdateAchievement(IAchievement achievement)
    {
        _profileContext.UpdateAchievement(achievement);
        // The overall progress bar is recomputed after each change, since an award or completion
        // changes the completed count.
        _profileContext.UpdateAchievementsProgress(_achievementManager.GetCompletedAchievementsCount(), _achievementManager.GetMaxAchievementsCount());
    }

    private void OnUpdateQuest(IQuest quest)
    {
        // Every quest update rebuilds the whole quest list instead of patching a single entry.
        RefreshQuests();
    }

    private void RefreshQuests()
    {
        _profileContext.InitDailyQuests(_questManager.GetQuests());
    }

    private void OnUpdateTournamentData(TournamentData tournamentData)
    {
        // Only current tournament data updates the tournament button, but the league title is set
        // for both current and past data.
        if (tournamentData.isActual)
        {
            _profileContext.UpdateTournamentButtonItem(tournamentData);
        }
        _profileContext.SetupLeagueTitle(tournamentData.tournamentId, tournamentData);
    }

    private void OnRewardVideoReady(bool isReady)
    {
        if (isReady)
        {
            // Fades the video ad button in from 0 to 1 over 0.3 seconds with a DOTween tween.
            DOVirtual.Float(0f, 1f, 0.3f, (val) =>
            {
                _profileContext.VideoAdButtonAlpha = val;
            });
        }
        else
        {
            // The alpha is written only when it is not already 0.
            if (_profileContext.VideoAdButtonAlpha != 0f)
            {
                _profileContext.VideoAdButtonAlpha = 0f;
            }
        }
    }

    /// <summary>
    /// Every award from static data is converted into an AwardCupData carrying its gold, money and
    /// ticket values. The list is not filtered here; the tournament type is passed along with it.
    /// </summary>
    private void AddInfoAwardCup(TournamentId type)
    {
        List<AwardCupData> _awdCupDatas = new List<AwardCupData>();
        foreach (var data in _staticData.GetAwardsList())
        {
            _awdCupDatas.Add(new AwardCupData
            {
                id = Utils.ParseEnum<AwardId>(data.id, AwardId.award_month_players_top1),
                valueGold = data.gold,
                valueMoney = data.money,
                valueTickects = data.tickets
            });
        }

        _profileContext.AddInfoAwardCup(_awdCupDatas, type);
    }

    private void OnTickSecondTimers()
    {
        // Main-offer counter and remaining time are refreshed every second while a main offer is
        // displayed.
        if (_profileContext.IsMainOffer)
        {
            MainOfferData mainOfferData = Prefs.GetMainOffer();
            _profileContext.OfferTimeText = string.Format("{0} {1}", mainOfferData.Count, Localization.CheckKey("TK_OFFERS_CNT_NAME"));
            _profileContext.OfferCountText = string.Format("{0} {1}", Localization.CheckKey("TK_OFFERS_TIME_LEFT_TITLE"), GameEnvironment.Instance.Timers.GetTimeLeftColon(mainOfferData.LiveEndTimestamp));
        }

        // The daily quest countdown runs only once the quests are unlocked for the player's rank.
        if (_player.GetCurrentRankLevel() >= _minLevelDailyQuests)
        {
            _profileContext.SetDailyQuestTime(_timers.GetTimeLeft(_playerData.dailyQuestsTimeout));
        }

        _profileContext.SendMessageTimerText = _timers.GetMessagesTimeLeftText(_playerData.nextFreeChatMessagesTime);
        // Restores free chat messages on the tick at which server time passes the stored deadline.
        CheckFreePublicMessagesTime();

        // Looks up the button for each of the six tournaments. A tournament without a button is
        // skipped below.
        ButtonCapsItemDataLobby itemTop0 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.PLAYER_DAY_TOURNAMENT);
        ButtonCapsItemDataLobby itemTop1 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.PLAYER_MONTH_TOURNAMENT);
        ButtonCapsItemDataLobby itemTop2 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.PLAYER_WEEK_TOURNAMENT);
        ButtonCapsItemDataLobby itemTop3 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.SQUAD_DAY_TOURNAMENT);
        ButtonCapsItemDataLobby itemTop4 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.SQUAD_MONTH_TOURNAMENT);
        ButtonCapsItemDataLobby itemTop5 = _profileContext.ItemsButtonCupsMenu.Find(f => f.TypeTournament == TournamentId.SQUAD_WEEK_TOURNAMENT);

        if (itemTop0 != null)
        {
            itemTop0.TimerText = _tournamentsModel.GetTournamentTime(itemTop0.TypeTournament);
        }
        if (itemTop1 != null)
        {
            itemTop1.TimerText = _tournamentsModel.GetTournamentTime(itemTop1.TypeTournament);
        }
        if (itemTop2 != null)
        {
            itemTop2.TimerText = _tournamentsModel.GetTournamentTime(itemTop2.TypeTournament);
        }
        if (itemTop3 != null)
        {
            itemTop3.TimerText = _tournamentsModel.GetTournamentTime(itemTop3.TypeTournament);
        }
        if (itemTop4 != null)
        {
            itemTop4.TimerText = _tournamentsModel.GetTournamentTime(itemTop4.TypeTournament);
        }
        if (itemTop5 != null)
        {
            itemTop5.TimerText = _tournamentsModel.GetTournamentTime(itemTop5.TypeTournament);
        }

        // The top-five timer shows only when the active list (players or clans) has entries.
        // Players take priority when choosing which week tournament's remaining time to display.
        bool isActiveTournamentItem0 = _profileContext.ItemsFirstTopPlayers.Count > 0 && _profileContext.IsTopPlayers;
        bool isActiveTournamentItem1 = _profileContext.ItemsFirstTopClans.Count > 0 && _profileContext.IsTopClans;
        if (isActiveTournamentItem0 || isActiveTournamentItem1)
        {
            _profileContext.Top5TimerText = string.Format("{0} {1}", Localization.CheckKey("TK_LEFT_FOR_TOURNAMENT_NAME").ToUpper(), _tournamentsModel.GetTournamentTime(_profileContext.IsTopPlayers ? TournamentId.PLAYER_WEEK_TOURNAMENT : TournamentId.SQUAD_WEEK_TOURNAMENT).ToUpper());
        }
        else
        {
            _profileContext.Top5TimerText = string.Format(string.Empty);
        }
    }

    /// <summary>
    /// Shows the lock for a locked tournament. LowLevelCups reuses the generic rank lock at the
    /// global minimum cup level. LowLevelTournament shows the player's rank points against the
    /// experience needed for the unlock level. NotInSquad shows only the clan requirement text with
    /// zero progress. Other lock types change nothing beyond the flags ShowTournament has already
    /// cleared.
    /// </summary>
    private void SetupTournamentLock(TournamentId tournamentId, TournamentLockType tournmaentLockType)
    {
        int minLevelToShowCups = _tournamentsModel.GetMinRankLevelForCups();
        int tournamentUnlockLevel = _tournamentsModel.GetTournamentUnlockLevel(tournamentId);

        string text = string.Empty;
        Sprite iconRank = null;
        switch (tournmaentLockType)
        {
            case TournamentLockType.LowLevelCups:
                {
                    SetRankLevelLock(minLevelToShowCups);
                }
                break;
            case TournamentLockType.LowLevelTournament:
                {
                    int expPlayer = _player.GetAllRankPoints();
                    RanksBalanceData rangData = _staticData.GetRanksDataFromLvl(tournamentUnlockLevel);
                    text = string.Format("{0} {1}", Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper(), tournamentUnlockLevel);
                    iconRank = Utils.GetRankIconByLevel(tournamentUnlockLevel);
                    _profileContext.SetCupLock(tournmaentLockType, expPlayer, rangData.exp, text, iconRank);
                    break;
                }
            case TournamentLockType.NotInSquad:
                {
                    text = string.Format("{0}", Localization.CheckKey("TK_NEED_CLAN_NAME").ToUpper());
                    _profileContext.SetCupLock(tournmaentLockType, 0, 0, text, iconRank);
                    break;
                }
        }
    }

    /// <summary>
    /// Progress is the player's total rank points against the experience of the target rank. A
    /// player with 1200 points facing a rank that needs 2000 gets 1200 and 2000, plus the localized
    /// label with the level and that rank's icon.
    /// </summary>
    private void SetRankLevelLock(int rankLevel)
    {
        string text = string.Empty;
        Sprite iconRank = null;

        int expPlayer = _player.GetAllRankPoints();
        RanksBalanceData rangData = _staticData.GetRanksDataFromLvl(rankLevel);
        text = string.Format("{0} {1}", Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper(), rankLevel);
        iconRank = Utils.GetRankIconByLevel(rankLevel);
        _profileContext.SetRankLevelLock(text, expPlayer, rangData.exp, iconRank);
    }

    /// <summary>
    /// Rebuilds the tab ring in a fixed order. Ids are assigned from the list count before each
    /// Add, giving 0 chat, 1 profile and 2 tournaments. Then come 3 achievements and 4 daily
    /// quests; if achievements is omitted, daily quests becomes 3. Locked tabs are still added and
    /// can be navigated to.
    /// </summary>
    private void ResetSubmenu()
    {
        int lvlPlayer = _player.GetCurrentRankLevel();
        _listTabsSubMenu.Clear();

        _listTabsSubMenu.Add(new TabsSubMenu
        {
            idTab = _listTabsSubMenu.Count,
            idContainer = _listTabsSubMenu.Count.ToString(),
            nameTab = Localization.CheckKey("TK_ALLCHAT_NAME"),
            TabType = SubTabType.public_chat
        });

        _listTabsSubMenu.Add(new TabsSubMenu
        {
            idTab = _listTabsSubMenu.Count,
            idContainer = _listTabsSubMenu.Count.ToString(),
            nameTab = Localization.CheckKey("TK_MYPROFILE_NAME"),
            TabType = SubTabType.my_profile,
        });

        _listTabsSubMenu.Add(new TabsSubMenu
        {
            idTab = _listTabsSubMenu.Count,
            idContainer = _listTabsSubMenu.Count.ToString(),
            nameTab = Localization.CheckKey("TK_CUPS_NAME"),
            TabType = SubTabType.tournaments,
        });

        int maxRank = _staticData.MaxRank();
        if (_minLevelShowAchievements <= maxRank)
        {
            _listTabsSubMenu.Add(new TabsSubMenu
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = _listTabsSubMenu.Count.ToString(),
                nameTab = Localization.CheckKey("TK_ACHIEVMENT_NAME"),
                TabType = SubTabType.achievements,
                isLocked = lvlPlayer < _minLevelShowAchievements,
            });
        }

        if (_minLevelDailyQuests <= maxRank)
        {
            _listTabsSubMenu.Add(new TabsSubMenu
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = _listTabsSubMenu.Count.ToString(),
                nameTab = Localization.CheckKey("TK_DAILY_QUESTS_NAME"),
                TabType = SubTabType.dailyQuests,
                isLocked = lvlPlayer < _minLevelDailyQuests,
            });
        }

        // Badges are refreshed only after the tabs have been passed to the view, so the
        // notification update can find the view's submenu items.
        _profileContext.AddItemSubMenu(_listTabsSubMenu);
        UpdateNotificiations();
    }

    private void SetupSubmenuItem(int idTab)
    {
        // Called before the swipe animation, so the highlight and centring move immediately.
        PanelSubMenu.InitCenterPosition(idTab, _listTabsSubMenu.Count);
        _profileContext.SetColorSubmenu(idTab);
    }

    /// <summary>
    /// When the previous tab was the public chat, it clears the displayed messages and raises the
    /// chat-closed event. It stops at the first match.
    /// </summary>
    private void CheckPublicChatClosed(int lastItemID, int IDItem)
    {
        foreach (SubMenuContextData item in _profileContext.ItemsSubMenu)
        {
            if (item.Id == lastItemID && item.TabType == SubTabType.public_chat)
            {
                _profileContext.ItemChatMessage.Clear();
                ActionPublicChatClosed();
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first five entries in list order, numbering them 1 to 5 from the list size. The
    /// player's own entry uses the active avatar and the squad name from the squad lobby model.
    /// ClickTopPlayers runs even without data, so the view still switches to the players list.
    /// </summary>
    private void OnShowTopPlayers(TournamentData tournamentData)
    {
        if (tournamentData != null && tournamentData.groupData != null)
        {
            List<TopPlayersInfo> info = new List<TopPlayersInfo>();
            CustomPlayerDatas playerData = _playerData;
            int i = 0;

            foreach (TopPlayerData top in tournamentData.topPlayersList)
            {
                if (i < 5)
                {
                    Sprite icon = Utils.GetPlayerAvatarById(top.accountId == playerData.id ? _player.GetActiveAvatarId() : top.avatar);
                    info.Add(new TopPlayersInfo
                    {
                        ID = top.accountId,
                        NamePlayer = top.name,
                        Alias = top.accountId != playerData.id ? top.squadName : GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadName(),
                        Avatar = icon,
                        IsIm = top.accountId == playerData.id,
                        Number = info.Count + 1,
                        Rang = Utils.GetRankIconByLevel(top.level, top.skillRating)
                    });
                    i++;
                }
            }
            _profileContext.AddItemTopPlayers(info);
        }
        _profileContext.ClickTopPlayers();
    }

    /// <summary>
    /// Returns after logging, without switching lists, when the player has no squad. Otherwise it
    /// builds up to five clans and marks the player's own by comparing its id with the squad id in
    /// the player data.
    /// </summary>
    private void OnShowTopSquads(TournamentData tournamentData)
    {
        if (!GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad())
        {
            Debug.LogErrorFormat("OnShowTopSquads. player not in squad!");
            return;
        }

        if (tournamentData != null && tournamentData.groupData != null)
        {
            List<TopClansInfo> info = new List<TopClansInfo>();
            CustomPlayerDatas playerData = _playerData;
            Sprite icon;
            int i = 0;

            foreach (TopSquadData top in tournamentData.topSquadsList)
            {
                if (i < 5)
                {
                    icon = Utils.GetSquadEmblemById(top.squadAvatar);
                    info.Add(new TopClansInfo
                    {
                        ID = top.squadId,
                        NameClan = top.squadName,
                        Avatar = icon,
                        IsMyClan = top.squadId == playerData.squad,
                        Number = info.Count + 1
                    });
                    i++;
                }
            }

            _profileContext.AddItemTopClans(info);
        }
        _profileContext.ClickTopClans();
    }

    private void UpdateProfileContext(CustomPlayerDatas player)
    {
        _playerData = player;
    }

    private void GetChatMessage(msgs message)
    {
        // The player's own messages were already echoed by SendPublicChatMessage, so their
        // broadcasts are skipped.
        if (message.uid != _playerData.id)
        {
            _profileContext.ShowPublicMessage(message, isHistoryMessage: false
                , isRememberMessage: true
                );
        }
    }

    private void RestoreChatMessages(List<msgs> msgsList)
    {
        // The displayed chat is cleared before the history is shown, so a restart of messaging
        // replaces the messages instead of appending duplicates.
        _profileContext.ItemChatMessage.Clear();
        _profileContext.ShowCachedPublicMessages(msgsList);
    }

    private void OnGetResultSendPublicMessage(int result)
    {
        // Only result 0 reduces the free message count. Any other code leaves the count and the
        // button unchanged.
        if (result == 0)
        {
            _playerData.DecreaseFreeChatMessages();
            UpdateSendPublicMessageButton();
        }
    }

    /// <summary>
    /// The send button shows a free count with a send label while free messages remain. Otherwise
    /// it shows the paid price and how many free messages the next restore adds.
    /// </summary>
    private void UpdateSendPublicMessageButton()
    {
        CheckFreePublicMessagesTime();


        // With no deadline pending and no free messages left, a new restore deadline is started.
        if (_playerData.nextFreeChatMessagesTime == 0 && _playerData.freeChatMessages == 0)
        {
            _playerData.ResetNextFreeChatMessagesTime();
        }

        if (_playerData.freeChatMessages > 0)
        {
            _profileContext.SendMessageButtonText = string.Format("({0}) {1}", _playerData.freeChatMessages, Localization.CheckKey("TK_SEND_NAME").ToLower());
            _profileContext.IsFreeChatMessages = true;
        }
        else
        {
            Lobby adData = _staticData.GetSettings().lobby;
            _profileContext.SendMessageButtonText = string.Format("{0}", adData.chatMessagePrice);
            _profileContext.SendMessageTimerDescriptionText = string.Format("(+{0}", adData.chatMessageFreeCount);
            _profileContext.IsFreeChatMessages = false;
        }
    }

    /// <summary>
    /// A deadline of 0 means no restore is pending. With a deadline of 1000 and server time 1005,
    /// the free messages are restored and the deadline is reset.
    /// </summary>
    private void CheckFreePublicMessagesTime()
    {
        if (_playerData.nextFreeChatMessagesTime != 0 && IsTimeFreePublicMessages())
        {
            _playerData.RestoreFreeChatMessages();
            _playerData.ResetNextFreeChatMessagesTime();
        }
    }

    private bool IsTimeFreePublicMessages()
    {
        return _playerData.nextFreeChatMessagesTime <= _timers.GetServerTimeSeconds();
    }

    /// <summary>
    /// The supplied offer is ignored. The displayed offer is chosen again from all available
    /// offers.
    /// </summary>
    private void OnSetupOffer(OffersBalanceData offerData)
    {
        UpdateOfferItem();
    }

    /// <summary>
    /// Hides the offer panel when no offers are available. Otherwise it picks a random available
    /// offer on each call, so successive enables or wallet updates may show different offers. The
    /// panel is also hidden when the offer's in-app pack cannot be found.
    /// </summary>
    private void UpdateOfferItem()
    {
        List<OffersBalanceData> availableOffers = GameEnvironment.Instance.OfferModel.CheckoutAvailableOffers();
        if (availableOffers.Count <= 0)
        {
            _profileContext.OfferShowPanel = false;
            return;
        }

        _profileContext.OfferShowPanel = true;

        int randTemp = UnityEngine.Random.Range(0, availableOffers.Count);
        OffersBalanceData offer = availableOffers[randTemp];
        MainOfferData mainOfferData = Prefs.GetMainOffer();

        InappsBalanceData inApp = _staticData.GetInappsData().Find(f => f.id == offer.inapp);
        if (inApp != null)
        {
            _offerId = offer.id;
            _offerIdInap = offer.inapp;
            ImageOffer.sprite = _lobbySceneManager.spritesLobbyContainer.GetIconOffers(offer.icon);
            _profileContext.OfferName = Localization.CheckKey(offer.name);
            _profileContext.OfferDescription = string.Format("{0}%", inApp.salePercent);
            _profileContext.OfferCost = Utils.GetPackStorePrice(inApp, true, 25, false);
            // Shows the pre-discount price by dividing the sale price by the remaining share. A
            // price of 4.99 at a 50 percent sale gives 4.99 × 100 / 50 = 9.98 before rounding.
            // Mobile platforms prefix the store currency, others show the number alone.
            _profileContext.OfferOldCost = Application.isMobilePlatform ? string.Format("<size=19>{0}</size> {1}", inApp.mobileStoreCurrency, Utils.RoundOffTenth(inApp.mobileStorePrice * 100f / (100 - inApp.salePercent))) : string.Format("{0}", Utils.RoundOffTenth(inApp.storePrice * 100f / (100 - inApp.salePercent)));
            _profileContext.IsOfferMoney = inApp.money > 0;
            _profileContext.IsOfferReal = inApp.real > 0;
            _profileContext.IsOfferTickets = inApp.ticket > 0;
            _profileContext.OfferMoney = inApp.money.ToString();
            _profileContext.OfferReal = inApp.real.ToString();
            _profileContext.OfferTickets = inApp.ticket.ToString();
            _profileContext.OfferPriceIcon = _lobbySceneManager.ShopController.GetStorePriceIcon(true);
            // IsMainOffer controls whether OnTickSecondTimers keeps updating the counter and timer
            // texts that follow.
            _profileContext.IsMainOffer = offer.mainOffer;

            _profileContext.OfferTimeText = string.Format("{0} {1}", mainOfferData.Count, Localization.CheckKey("TK_OFFERS_CNT_NAME"));
            _profileContext.OfferCountText = string.Format("{0} {1}", Localization.CheckKey("TK_OFFERS_TIME_LEFT_TITLE"), GameEnvironment.Instance.Timers.GetTimeLeftColon(mainOfferData.LiveEndTimestamp));
        }
        else
        {
            Debug.LogError("inapp id = " + offer.inapp + " not found for a offer id = " + offer.id);
            _profileContext.OfferShowPanel = false;
        }
    }

    /// <summary>
    /// A button click turns off last-results mode and continues, or returns when the tournament is
    /// already selected. The view is reset, the tournament becomes current even when locked, and
    /// then either the lock is shown or the data is requested.
    /// </summary>
    private void ShowTournament(TournamentId tournamentId, bool isActual = true, bool isButtonClick = false)
    {
        if (isButtonClick)
        {
            if (_profileContext.IsShowLastTournament)
            {
                _profileContext.IsShowLastTournament = false;
            }
            else if (_currentTournament == tournamentId)
            {
                return;
            }
        }

        if (!_isInitedTournamentsButtonsFlag)
        {
            _profileContext.InitTournamentsButtons(_tournamentsModel);
            _isInitedTournamentsButtonsFlag = true;
        }

        // Award information is attached only for current data, not past results.
        if (isActual)
        {
            AddInfoAwardCup(tournamentId);
        }

        // The table, the flags and the league title are cleared before the asynchronous data
        // arrives, so a previous tournament's contents do not remain visible.
        _profileContext.ItemsTableCupsMenu.Clear();
        _profileContext.SetupTournamentTableHeader(_tournamentsModel.IsPlayerTournament(tournamentId));
        _profileContext.SelectTournamentButton(tournamentId);
        _profileContext.SetupLeagueTitle(tournamentId, null);

        _profileContext.IsShowParticipateTournament = false;
        _profileContext.IsNoLastTournamentResult = false;
        _profileContext.IsShowTournamentTable = false;

        TournamentLockType tournamentLockType = _tournamentsModel.IsTournamentLocked(tournamentId);
        bool isTournamentLocked = tournamentLockType != TournamentLockType.None;

        _profileContext.IsLockedCup = false;
        _profileContext.IsShowLevelLock = false;
        _profileContext.IsLockedBeforeSquad = false;
        _currentTournament = tournamentId;

        if (isTournamentLocked)
        {
            SetupTournamentLock(tournamentId, tournamentLockType);
        }
        else
        {
            // The data arrives through OnShowTournament, which fills the table.
            _tournamentsModel.ReceiveTournamentData(tournamentId, isActual, OnShowTournament);
        }
    }

    private void OnShowTournament(TournamentData data)
    {
        // Missing data or group data shows the empty tournament view instead of a table.
        if (data == null || (data != null && data.groupData == null))
        {
            _profileContext.ShowTournamentWithoutData();
            return;
        }

        _profileContext.InitTournamentTable(data);
    }
}
