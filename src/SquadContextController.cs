/*
 * Drives the squad lobby window: it builds the sub-menu tabs, passes user actions such as find,
 * create, rename, slogan, capacity and leave to the squad lobby model, and pushes the model's
 * answers into the SquardContextLobby view object. ActivateWeaponContextController has to run
 * before the component is enabled, because OnEnable uses the view and model that method caches.
 * OnEnable subscribes to model, chat, player and language events and builds the tabs, and
 * OnDisable reports the chat closed and unsubscribes. Tab changes go through SelectTabSubMenu,
 * whose swipe-animation callback sets _currentTab and, for the chat tab, restores the message
 * history. Chat messages are sent and received through the chat entity, and GetChatMessage trims
 * the saved history to under SAVED_CHAT_MESSAGES_LIMIT entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;

public class SquadContextController : MonoBehaviour
{

    #region CONSTS
    /// <summary>
    /// Cap used by GetChatMessage on the squad entity's saved history; the oldest entries are
    /// removed from the front.
    /// </summary>
    private const int SAVED_CHAT_MESSAGES_LIMIT = 100;
    #endregion

    #region PUBLIC VAR

    /// <summary>
    /// Positions the sub-menu strip; SetTabSubMenu centers it on the selected tab index.
    /// </summary>
    public SetCenterPositionSubMenu PanelSubMenu;

    /// <summary>
    /// Поле: Изменение имени клана
    /// </summary>
    public InputField InputSquadName;
    /// <summary>
    /// Поле: Создания названия клана
    /// </summary>
    public InputField InputNameCreateSquad;

    /// <summary>
    /// Поле: Поиск клана
    /// </summary>
    public InputField InputFindSquad;
    /// <summary>
    /// Поле: Слоган клана
    /// </summary>
    public InputField InputSquadSlogan;
    /// <summary>
    /// Поле: Сообщения в клановом чате
    /// </summary>
    public InputField InputMessageChat;

    /// <summary>
    /// Rows built from the model's recommended squads; AddListRecommendedSquad rebuilds them from
    /// scratch on each call.
    /// </summary>
    private List<PanelFoundSquadData> _listRecommendedSquads = new List<PanelFoundSquadData>();
    #endregion

    #region PRIVATE VAR

    private SquadLobbyModel _squadLobbyModel;
    private PlayerLobbyModel _playerLobbyModel;  

    private ISquad _squadEntity;
    private IChatEntity _chatEntity;

    /// <summary>
    /// Squad settings from static data, replaced in ActivateWeaponContextController; they supply
    /// the view defaults and the maximum name length.
    /// </summary>
    private Squad _settingsSquad = new Squad();

    /// <summary>
    /// Tabs for the current membership state, rebuilt by ResetSubmenu; each idTab equals its list
    /// index, which ChooseWindow's wraparound relies on.
    /// </summary>
    private List<TabsSubMenu> _listTabsSubMenu = new List<TabsSubMenu>();

    /// <summary>
    /// Список сообщений в клановом чате
    /// </summary>
    private List<SquadChatMessageData> _listChatClanMessages = new List<SquadChatMessageData>();

    /// <summary>
    /// Search result rows; cleared before each answer, so the view only ever receives the latest
    /// result.
    /// </summary>
    private List<PanelFoundSquadData> _listFoundSquads = new List<PanelFoundSquadData>();

    private SquardContextLobby _squadContext;
    private LobbySceneManager _lobbySceneManager;

    private CustomPlayerDatas _playerData;

    /// <summary>
    /// Tab whose swipe animation has completed; it is null until the first SelectTabSubMenu
    /// callback runs. ChangeLanguage and OnNotifyJoinSquadRequest read it directly, so they expect
    /// a tab to have been selected already.
    /// </summary>
    private TabsSubMenu _currentTab;

    /// <summary>
    /// Members and squad data cached from the last CollectInfoSquad or AnswerIncreaseSquad call and
    /// passed to the view's summary update.
    /// </summary>
    private List<SquadUserData> _userSquadMembers = new List<SquadUserData>();
    private SquadData _mySquad = new SquadData();

    /// <summary>
    /// Running fade of the create button; it is killed before a new fade starts, so two tweens
    /// never write ButtonCreateAlpha at once.
    /// </summary>
    private Tween _nameCreateButtonAlphaTween;

    /// <summary>
    /// Set when this controller tells the lobby model the chat is open, so NotifyCloseSquadChat
    /// reports closing only after an opening.
    /// </summary>
    private bool _isSquadChatOpened;

    /// <summary>
    /// Copied from the settings; it sets the input limits and is the upper bound for name
    /// validation.
    /// </summary>
    private int _maxSquadNameLength;

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Активируем окно клана
    /// </summary>
    public void ActivateWeaponContextController(ISquad Squad, IChatEntity Chat, IPlayerEntity Player, IStaticData StaticData, CustomPlayerDatas playerData)
    {
       
        _squadEntity = Squad;
        _chatEntity = Chat;

        _playerData = playerData;

        // Settings are read once here; SetStartDefaultValues takes the view defaults and the name
        // length limits from this object.
        _settingsSquad = StaticData.GetSettings().squad;


        _lobbySceneManager = LobbySceneManager.Instance;
        _squadContext = _lobbySceneManager.MainContext.SquardContextLobby;

        _squadLobbyModel = GameEnvironment.Instance.LobbyModel.SquadLobbyModel;
        _playerLobbyModel = GameEnvironment.Instance.LobbyModel.PlayerLobbyModel;

        // SetStartDefaultValues must follow the caching above, because it reads _squadContext,
        // _squadLobbyModel and _settingsSquad. ResetSubmenu then builds the tabs for the current
        // membership.
        SetStartDefaultValues();
        ResetSubmenu();

        // Chat input auto-focus is turned on only when the app is not running on a mobile
        // platform.
        _squadContext.IsAutoselectInputChat = !Application.isMobilePlatform;
    }

    #endregion

    #region Registrate Delegate

    /// <summary>
    /// Subscribes the handlers to chat, language, player, notification and squad model events.
    /// OnEnable calls this and UnregisterEventSquadContext undoes it, so both lists must stay in
    /// step or the handlers pile up across enable cycles.
    /// </summary>
    public void RegisterEventSquadContext()
    {
        _chatEntity.ActionSquadMessageBroadcast += GetChatMessage;

        LanguageManager.Instance.OnChangeLanguage += ChangeLanguage;

        GameEnvironment.Instance.Player.ActionUpdateData += UpdateSquadContext;
        GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications += UpdateNotifications;

        //события при входе в клан
        _squadLobbyModel.ActionIncreaseSquadCapacity += AnswerIncreaseSquad;
        _squadLobbyModel.ActionUpdatePlayerSquad += CollectInfoSquad;
        _squadLobbyModel.ActionSuccseccFindSquad += AnswerFindSquad;
        _squadLobbyModel.ActionSquadNotFound += OpenWindowSquadNotFound;        
        _squadLobbyModel.ActionUpdateNameSquad += AnswerUpdateSquadName;
        _squadLobbyModel.ActionUpdateSloganSquad += AnswerUpdateSquadInfo;
        _squadLobbyModel.ActionSetEmblem += OnSetupEmblem;
        _squadLobbyModel.ActionUpdateRecommendedSquad += AddListRecommendedSquad;
        _squadLobbyModel.ActionKickPlayerSquad += CollectInfoSquad;
        _squadLobbyModel.ActionGetSquadJoinRequests += OnGetSquadJoinRequests;
        _squadLobbyModel.ActionRemoveJoinRequest += OnRemoveJoinRequest;
        _squadLobbyModel.ActionRemoveJoinRequest += OnRemoveJoinRequest;
        _squadLobbyModel.ActionNotifyJoinSquadRequest += OnNotifyJoinSquadRequest;
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad += KickYouFromSquad;

        // The create-name field is optional; when it is present, its text changes drive the create
        // button fade.
        if(InputNameCreateSquad != null)
        {
            InputNameCreateSquad.onValueChanged.AddListener(OnCreateNameInputValueChange);
        }
    }

    /// <summary>
    /// Переключение подменю стрелками
    /// </summary>
    /// <param name="isNext">Следующее подменю</param>
    public void ChooseTabByArrow(bool isNext)
    {
        // Next maps to a left swipe and previous to a right swipe, which matches ChooseWindow's
        // step of +1 for left and -1 for right.
        var direction = isNext ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
        ChooseWindow(direction);
    }

    /// <summary>
    /// Установка начальных значений
    /// </summary>
    private void SetStartDefaultValues()
    {
        // The view starts on tab 0 and learns the membership state before its defaults and
        // localized text are applied.
        _squadContext.CurrentTab = 0;
        _squadContext.IsClan = IsInClan();
        _squadContext.SetDefaultValues(_settingsSquad);
        _squadContext.ChangeLanguage();

        _maxSquadNameLength = _settingsSquad.maxSquadNameLength;
        InputNameCreateSquad.characterLimit = _maxSquadNameLength;
        // The rename field allows one character past the limit, and InputChangeSquadName trims the
        // last character whenever the text exceeds it. For example, a limit of 16 lets 17
        // characters in, which are cut back to 16.
        InputSquadName.characterLimit = _maxSquadNameLength + 1;

        // For members, IsClanCreator pushes the commander flag into the view before ShowWindow
        // loads member data and selects the first tab.
        if (IsInClan() == true)
        {
            IsClanCreator();
            ShowWindow();
        }
    }

    /// <summary>
    /// Rebuilds the recommended rows from the model and empties the search results, then hands both
    /// lists to the view and turns the results display on.
    /// </summary>
    private void AddListRecommendedSquad()
    {      
        List<RecommendedSquadData> recommendedSquadsTmp = new List<RecommendedSquadData>();
        recommendedSquadsTmp = _squadLobbyModel.GetRecommendedSquads();       

        _listFoundSquads.Clear();
        _listRecommendedSquads.Clear();

        //Выбираем последователно
        for (int i = 0; i < recommendedSquadsTmp.Count; i++)
        {
            // Number is the 1-based position, taken from the list count before the add, so the
            // third squad gets "3". Members reads as members over capacity, for example 7/20.
            _listRecommendedSquads.Add(new PanelFoundSquadData() { FoundSquadID = recommendedSquadsTmp[i].id, FoundSquadName = recommendedSquadsTmp[i].name, Members = string.Format("{0}/{1}", recommendedSquadsTmp[i].members, recommendedSquadsTmp[i].capacity), Number = string.Format("{0}", _listRecommendedSquads.Count + 1), EmblemIcon = Utils.GetSquadEmblemById(recommendedSquadsTmp[i].avatar) });
        }

        // Passing the emptied found list clears any earlier search results in the view.
        _squadContext.AddFoundSquad(_listFoundSquads);
        _squadContext.AddItemRecommended(_listRecommendedSquads);
        _squadContext.NeedToShowFindResults = true;
    }

    /// <summary>
    /// Состоист ли игрок в клане
    /// </summary>
    private bool IsInClan()
    {
        var isInClan = _squadLobbyModel.IsHaveSquad();        

        return isInClan;
    }

    /// <summary>
    /// Состоит ли игрок главным в клане
    /// </summary>
    private bool IsClanCreator()
    {
        // Besides returning the commander flag, this writes it into the view, so calling it is
        // also how the view learns the player's role.
        var isCreator = _squadLobbyModel.IsCommanderSquad();        
        _squadContext.IsCreator = isCreator;

        return isCreator;
    }

    /// <summary>
    /// Имя клана в котором состоит игрок
    /// </summary>
    private string NameMyClan()
    {
        // Returns an empty string when the player has no squad.
        var name = String.Empty;
        if (IsInClan() == true)
        {
            name = _squadLobbyModel.GetMySquadLobbyData().data.name;
        }
        return name;
    }

    /// <summary>
    /// Выбор соседнего подменю по направлению свайпа
    /// </summary>
    /// <param name="direction">Направление свайпа</param>
    public void ChooseWindow(FingerGestures.SwipeDirection direction)
    {
        // With zero or one tab there is nowhere to move, so the swipe is ignored.
        if (_listTabsSubMenu.Count > 1)
        {
            var step = 1;
            if (direction == FingerGestures.SwipeDirection.Right)
            {
                step = -step;
            }

            // Wraps around at both ends. With 4 tabs, idTab 3 + 1 = 4, which is above 3, so it
            // becomes 0. idTab 0 - 1 = -1, so it becomes 3.
            var nextIdTab = _currentTab.idTab + step;
            if (nextIdTab > _listTabsSubMenu.Count - 1)
            {
                nextIdTab = 0;
            }
            if (nextIdTab < 0)
            {
                nextIdTab = _listTabsSubMenu.Count - 1;
            }

            SelectTabSubMenu(nextIdTab, direction);
        }
    }

    /// <summary>
    /// Сброс подменю
    /// </summary>
    private void ResetSubmenu()
    {
        // Tabs are rebuilt from scratch. idTab takes the list count before each add, so members
        // get ids 0 to 3 and non-members get only id 0.
        _listTabsSubMenu.Clear();

        // Members get the fighters, chat, settings and join requests tabs in that order;
        // non-members get a single no-squad tab.
        if (IsInClan() == true)
        {
            _listTabsSubMenu.Add(new TabsSubMenu()
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = SquadSubMenuItems.FIGHTERS.ToString(),
                nameTab = Localization.CheckKey("TK_SQUADTEAM_NAME"),
                TabType = SubTabType.squad_fighters
            });
            _listTabsSubMenu.Add(new TabsSubMenu()
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = SquadSubMenuItems.CHAT.ToString(),
                nameTab = Localization.CheckKey("TK_SQUADCHAT_NAME"),
                TabType = SubTabType.squad_chat
            });
            _listTabsSubMenu.Add(new TabsSubMenu()
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = SquadSubMenuItems.SETTINGS.ToString(),
                nameTab = Localization.CheckKey("TK_SQUADSETTINGS_NAME"),                
                TabType = SubTabType.squad_settings
            });
            _listTabsSubMenu.Add(new TabsSubMenu()
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = SquadSubMenuItems.REQUESTS.ToString(),
                nameTab = Localization.CheckKey("TK_SQUAD_JOIN_REQUESTS_NAME"),
                TabType = SubTabType.squad_requests
            });
        }
        else
        {
            _listTabsSubMenu.Add(new TabsSubMenu()
            {
                idTab = _listTabsSubMenu.Count,
                idContainer = SquadSubMenuItems.NO_SQUAD.ToString(),
                nameTab = Localization.CheckKey("TK_NOSQUAD_NAME"),
                TabType = SubTabType.no_squad
            });
        }

        // UpdateNotifications runs after the view has the new tabs, because it looks tabs up in
        // the view's ItemsSubMenu to set their badges.
        _squadContext.AddItemSubMenu(_listTabsSubMenu);
        UpdateNotifications();
    }

    /// <summary>
    /// Выбор подменю
    /// </summary>
    /// <param name="idTab">Id выбранного подменю</param>
    public void SelectTabSubMenu(int idTab, FingerGestures.SwipeDirection direction)
    {
        // DefaultNone means the caller gave no direction, so one is derived from the index change:
        // a lower id animates as a right swipe, a higher or equal one as a left swipe. Other
        // values, including None, pass through unchanged.
        if (direction == FingerGestures.SwipeDirection.DefaultNone)
        {
            var direct = idTab - _currentTab.idTab;
            direction = direct < 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
        }

        // Unknown ids and the current tab object are ignored. ResetSubmenu creates new tab
        // objects, so selecting the same idTab after a rebuild passes this check and enters the
        // tab again.
        var tab = _listTabsSubMenu.Find(f => f.idTab == idTab);
        if (tab != null && tab != _currentTab)
        {
            // The strip and the highlight move at once. _currentTab and the view's CurrentTab
            // change only in the callback after the swipe animation, so reads of _currentTab in
            // between still see the old tab.
            SetTabSubMenu(idTab);
            _lobbySceneManager.DirectionSwipeSubmenu(direction, () =>
            {
                _currentTab = tab;
                _squadContext.CurrentTab = tab.idTab;

                if (tab.TabType == SubTabType.squad_chat)
                {
                    _isSquadChatOpened = true;
                    GameEnvironment.Instance.LobbyModel.SetSquadChatOpened(true);

                    // When the history must come from the server, the restore waits for
                    // ActionMessagesRestored; otherwise the saved history is shown at once.
                    if (_squadEntity.RestoreSquadMessagesFromServer())
                    {
                        _squadEntity.ActionMessagesRestored += RestoreClanChatMessages;
                    }
                    else
                    {
                        RestoreClanChatMessages();
                    }
                }
                else
                {
                    // Any tab other than chat reports the chat closed through
                    // NotifyCloseSquadChat.
                    NotifyCloseSquadChat();
                }

                if (tab.TabType == SubTabType.squad_requests)
                {
                    // Entering the requests tab fetches the list, and the answer arrives through
                    // OnGetSquadJoinRequests.
                    _squadLobbyModel.GetSquadJoinRequests();
                }

            });
        }
    }

    /// <summary>
    /// Returns -1 before any tab has been selected.
    /// </summary>
    public int GetSelectedSubmenuId()
    {
        int idTab = -1;

        if(_currentTab != null)
            idTab = _currentTab.idTab;

        return idTab;
    }

    /// <summary>
    /// Установка позиции текущего подменю
    /// </summary>
    /// <param name="idTab">Id выбранного подменю</param>
    public void SetTabSubMenu(int idTab)
    {
        // Centers the strip on idTab among all the tabs and recolors the tab headers.
        PanelSubMenu.InitCenterPosition(idTab, _listTabsSubMenu.Count);
        _squadContext.SetColorSubmenu(idTab);
    }
    #endregion

    #region Delegates In

    private void NotifyCloseSquadChat()
    {
        // Closing is reported only if this controller reported opening and the lobby model still
        // exists; the flag is cleared either way.
        if (_isSquadChatOpened && GameEnvironment.Instance.LobbyModel != null )
        {
            GameEnvironment.Instance.LobbyModel.SetSquadChatOpened(false);
        }

        _isSquadChatOpened = false;
    }

    /// <summary>
    /// Показывает окно
    /// </summary>
    private void ShowWindow()
    {
        // Non-members are left untouched. Members get their data loaded and tab 0 selected, with
        // None passed through as the animation direction.
        if (IsInClan() == true)
        {
            CollectInfoSquad(_squadLobbyModel.GetMySquadLobbyData());
            SelectTabSubMenu(0, FingerGestures.SwipeDirection.None);
        }

    }

    /// <summary>
    /// Метод нажатия клавиши найти клан
    /// </summary>
    public void FindSquad()
    {
        // Recommendations are cleared from the view even when the query is then rejected as empty
        // or invalid.
        _squadContext.ClearItemRecommended();

        var squadName = InputFindSquad.text;

        if (string.IsNullOrEmpty(squadName))
        {
            return;
        }

        // Names are checked against bounds of 3 and the settings maximum; a failure raises the
        // wrong-name event instead of querying the model.
        if (Utils.ValidationsName(squadName, 3, _maxSquadNameLength) == false)
        {
            GameEnvironment.Instance.ActionWrongSquadName();
            return;
        }

        _squadLobbyModel.FindSquad(squadName);
    }

    /// <summary>
    /// Метод получения ответа о поиске клана
    /// </summary>
    /// <param name="squadData">Данные найденного клана</param>
    private void AnswerFindSquad(SquadData squadData)
    {
        // Only one found squad is shown. Its Number comes from the view's FoundSquad count before
        // this list replaces it.
        _listFoundSquads.Clear();

        _squadContext.NeedToShowFindResults = true;
        _listFoundSquads.Add(new PanelFoundSquadData()
        {
            Number = string.Format("{0}", _squadContext.FoundSquad.Count + 1),
            FoundSquadName = string.Format("{0}", squadData.name),
            Members = string.Format("{0}/{1}", squadData.members, squadData.capacity),
            FoundSquadID = squadData.id,
            EmblemIcon = Utils.GetSquadEmblemById(squadData.avatar)
        });

        _squadContext.AddFoundSquad(_listFoundSquads); 
    }
    /// <summary>
    /// Метод вызова окна "Клан не найден"
    /// </summary>
    private void OpenWindowSquadNotFound()
    {
        // Both dialog callbacks are empty, so either button just closes the box, and the results
        // display is turned off.
        MsgInfo.Open(Localization.CheckKey("TK_FINDSQUAD_TITLE"), Localization.CheckKey("TK_NOTFOUNDSQOUAD_DESC"), () => { }, () => { }, string.Empty);
        _squadContext.NeedToShowFindResults = false;
    }

    public void CreateSquad()
    {
        var squadName = InputNameCreateSquad.text;

        // The squad is requested as "open" with the name as typed. The create button fade only
        // reflects whether the name has at least 3 characters.
        _squadLobbyModel.CreateSquad(squadName, "open");        
    }

    public void ClickChangeEmblem()
    {
        // Emblems are changed through the shop's emblems tab.
        _lobbySceneManager.GoToShopWindow(SubTabType.emblems);
    }

    /// <summary>
    /// Метод ввода имени клана
    /// </summary>
    public void InputChangeSquadName()
    {
        // Works with the rename field's limit of maximum plus one by dropping the extra character
        // from the end. With a limit of 16, text of 17 characters becomes its first 16.
        if (InputSquadName.text.Length > _maxSquadNameLength)
        {            
            InputSquadName.text = InputSquadName.text.Substring(0, InputSquadName.text.Length - 1);            
        }
    }

    /// <summary>
    /// Метод обновления имени клана
    /// </summary>
    public void UpdateSquadName()
    {   
        var nameSquad = _squadLobbyModel.GetMySquadLobbyData() != null ? _squadLobbyModel.GetMySquadLobbyData().data.name : string.Empty;


        var squadName = InputSquadName.text;

        // Empty input is ignored silently, and invalid names raise the wrong-name event. Only
        // valid names go to the model, whose success comes back through AnswerUpdateSquadName.
        if (string.IsNullOrEmpty(squadName))
        {
            return;
        }

        if (Utils.ValidationsName(squadName, 3, _maxSquadNameLength) == false)
        {
            GameEnvironment.Instance.ActionWrongSquadName();
        }
        else
        {
            _squadLobbyModel.UpdateSquadName(squadName);
        }
    }

    /// <summary>
    /// Обновляет имя клана после ответа о успешном измении Имени клана
    /// </summary>
    /// <param name="nameSquad">Имя клана</param>
    private void AnswerUpdateSquadName(string nameSquad)
    {
        // Only the view is updated, using the name carried by the model's success event.
        _squadContext.PlayersSquadName = nameSquad;
    }

    /// <summary>
    /// Метод оработки ошибок при создании либо изменения имени клана
    /// </summary>
    /// <param name="errorCode">Код ошибки</param>
    public void HandleErrorSquadUpdateName(int errorCode)
    {
        // Code 277 shows a message box with its own localized text, and code 279 opens the
        // not-enough-resource window. Any other code shows a generic error with the code appended
        // after №.
        switch (errorCode)
        {
            case 277:
                MsgInfo.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE"), string.Format("{0}", Localization.CheckKey("TK_ERROR_EXISTSQUADNAME_DESC")), () => { }, () => { }, string.Empty);
                break;
            case 279:
                _lobbySceneManager.OpenWindowNotEnoughResourceReal();
                break;
            default:
                MsgError.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE"), string.Format("{0} №{1}", Localization.CheckKey("TK_ERROR_UPDATESQUADNAME_DESC"), errorCode), () => { });
                break;
        }
    }

    /// <summary>
    /// Метод обновление слогана клана
    /// </summary>
    public void UpdateSquadSlogan()
    {
        var sloganSquad = InputSquadSlogan.text;

        if (string.IsNullOrEmpty(sloganSquad))
        {
            return;
        }

        // Slogans are checked against bounds of 3 and 50; a failure raises the wrong-slogan event.
        if (Utils.ValidationsSquadSlogan(sloganSquad, 3, 50) == false)
        {
            
            GameEnvironment.Instance.ActionWrongSquadSlogan();
        }
        else
        {
            _squadLobbyModel.ChangeSloganSquad(sloganSquad);
        }
    }

    /// <summary>
    /// Метод обновления слогана клана после ответа о успешном измении слогана клана
    /// </summary>
    private void AnswerUpdateSquadInfo(string sloganSquad)
    {
        _squadContext.PlayersSquadDesc = sloganSquad;
    }

    /// <summary>
    /// Метод улучшения мест в клане
    /// </summary>
    public void IncreaseSquadCapacity()
    {
        // The result arrives through ActionIncreaseSquadCapacity into AnswerIncreaseSquad.
        _squadLobbyModel.IncreaseSquadCapacity();
    }

    /// <summary>
    /// Приобретает тип клана "Закрытый"
    /// </summary>
    public void BuyCloseSquadType()
    {
        _squadLobbyModel.BuyCloseSquadType();
    }

    /// <summary>
    /// Переключает тип клана между "Закрытый" и "Открытый"
    /// </summary>
    public void ChangeSquadType()
    {
        _squadLobbyModel.ChangeSquadType();
    }

    public void RejectAllJoinRequests()
    {
        _squadLobbyModel.DeclineAllJoinRequests();
        // The view's request list is emptied right away, without waiting for an answer from the
        // model.
        _squadContext.RemoveAllJoinRequests();
    }    

    /// <summary>
    /// Метод получения ответа о успешном увелечении доступных мест в клане
    /// </summary>
    /// <param name="countPlayers">Количество игроков</param>
    /// <param name="capacity">Количество мест</param>
    private void AnswerIncreaseSquad(int countPlayers, int capacity)
    {
        // Answers that arrive after the player has left the squad are ignored.
        if (IsInClan() == false)
        {
            return;
        }

        // Capacity is pushed first, then members and squad data are reloaded from the model so the
        // summary matches.
        _squadContext.UpdateCapacitySquad(countPlayers, capacity);

        _userSquadMembers = _squadLobbyModel.GetMySquadLobbyData().dataUsers;
        _mySquad = _squadLobbyModel.GetMySquadLobbyData().data;

        _squadContext.UpdateInformationsSquad(_mySquad, _userSquadMembers, _settingsSquad);
    }

    /// <summary>
    /// Метод отправки сообщения в клановый чат
    /// </summary>
    public void SendChatMessage()
    {
        if (IsInClan() == false)
        {
            return;
        }
        // The text is trimmed, so a whitespace-only message counts as empty and is dropped.
        var text = InputMessageChat.text.Trim();

        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Length is checked against the lobby chat limit from static data, with a minimum of 0.
        var lenght = GameEnvironment.Instance.StaticData.GetSettings().lobby.chatMessageLength;
        if (Utils.ValidationsSquadSlogan(text, 0, lenght) == false)
        {
            return;
        }

       

        //// Добавление задержки для чата
        if ( Time.time < _chatEntity.GetChatDelayTimestamp(ChatType.SQUAD_CHAT))
        {            
            // A send attempted before the chat entity's delay timestamp, compared with Time.time,
            // is dropped without feedback.
            return;
        }

        // The player's own message is added locally before sending, which is why GetChatMessage
        // ignores broadcasts that carry the player's own id.
        _squadContext.AddMyMessageSquadChat(_playerData.name, text);
        _chatEntity.SendSquadMessage(text);
        _lobbySceneManager.SendSquadChatMessage();
    }

    /// <summary>
    /// Метод получения сообщения в клановый чат
    /// </summary>
    /// <param name="message">Сообщение</param>
    private void GetChatMessage(msgs message)
    {
        // Battle-start system messages are skipped before the history is touched.
        if (message.isSystemStartBattle == true)
        {
            return;
        }

        // History is trimmed before the own-id check, so every non-system broadcast enforces the
        // cap. The excess is 1 + count - limit. With 100 saved, the excess is 1 and the oldest
        // entry is removed, leaving 99. With 50 saved, the excess is -49 and nothing is removed.
        var savedMessageHistory = _squadEntity.GetSavedMessageHistory();

        if(savedMessageHistory == null)
            return;

        var messageHistoryCountExcess = 1 + savedMessageHistory.Count - SAVED_CHAT_MESSAGES_LIMIT;
        while ( --messageHistoryCountExcess >= 0 )
        {
            savedMessageHistory.RemoveAt( 0 );
        }

        // Игнорировать свои сообщения в канале (т.к. они могут задержаться)
        if ( _playerData.id == message.uid )
        {
            return;
        }
        
        // message.time is a count of milliseconds added to the Unix start time from Utils.
        var time = Utils.GetUnixStartTime().AddMilliseconds(message.time);

        _squadContext.AddMessageSquadChat(message, time);
        _lobbySceneManager.GetSquadChatMessage();
    }

    /// <summary>
    /// Добавляет уже сохраненые сообщения из чата
    /// </summary>
    public void RestoreClanChatMessages()
    {
        GameEnvironment.Instance.Squad.ActionMessagesRestored -= RestoreClanChatMessages;

        // The view's list is cleared and refilled in saved order. The new-message notice for squad
        // chat is removed because the history is now on screen.
        _squadContext.ItemChatMessage.Clear();

        GameEnvironment.Instance.ActionRemoveNoticeForType( TypeNotice.NewMessageInClanChat );

        var savedMessageHistory = _squadEntity.GetSavedMessageHistory();
        foreach ( var message in savedMessageHistory )
        {
            var time = Utils.GetUnixStartTime().AddMilliseconds( message.time );

            // Видим свое сообщение
            if ( _playerData.id == message. uid )
            {
                _squadContext.AddMyMessageSquadChat( _playerData.name, message.text );
            }
            // Видим чужое сообщение
            else
            {
                _squadContext.AddMessageSquadChat( message, time );
            }
        }

        _lobbySceneManager.GetSquadChatMessage();
    }

    #endregion

    #region Delegates Out

    /// <summary>
    /// Метод нажатия клавиши выход из клана
    /// </summary>
    public void LeaveClan()
    {
        // Does nothing for non-members. The commander gets a different confirmation text, and only
        // confirming calls LeaveSquad.
        if (IsInClan() == false)
        {
            return;
        }

        var question = IsClanCreator() ? Localization.CheckKey("TK_QUESTION_LEAVESQUADMASTER_DESC") : Localization.CheckKey("TK_QUESTION_LEAVESQUADUSER_DESC");

        MsgInfo.Open(Localization.CheckKey("TK_QUESTION_LEAVESQUAD_TITLE"), question, AgreeLeaveSquad, null, string.Empty);
    }

    private void AgreeLeaveSquad()
    {
        _squadLobbyModel.LeaveSquad();
    }

    #endregion

    #region Collect Info

    /// <summary>
    /// Собираем и передаём данные о бойцах в клане
    /// </summary>
    public void CollectInfoSquad(SquadLobbyData squad)
    {
        // Null squad data is handled as having no squad: the chat list is cleared, the tabs are
        // rebuilt for the current membership, and the view's membership flag is cleared.
        if(squad == null)
        {
            _listChatClanMessages.Clear();
            KickYouFromSquad();

            _squadContext.IsClan = false;

            return;
        }

        // The member rows are cleared before refilling, so repeated updates don't duplicate them.
        _squadContext.ItemMebers.Clear();

        _userSquadMembers = squad.dataUsers;
        _mySquad = squad.data;


        // Membership is checked again on the model rather than taken from the argument.
        if (IsInClan() == true)
        {
            _squadContext.IsClan = true;

            ResetSubmenu();
            // Keeps the current tab id across the rebuild, or 0 if there is none; the new tab
            // objects make SelectTabSubMenu enter it again.
            SelectTabSubMenu(_currentTab != null ? _currentTab.idTab : 0, FingerGestures.SwipeDirection.None);

            var onlineMembers = 0;

            // sort userSquadMembers
            _userSquadMembers = _userSquadMembers.OrderByDescending( a => a.weekPoints ).ThenByDescending( a => a.totalPoints ).ToList();

            foreach (SquadUserData item in _userSquadMembers)
            {
                // IsClanCreator is evaluated again for each member, and each call also refreshes
                // the view's creator flag.
                _squadContext.CollectInfoSquad(item, IsClanCreator(), _playerData.id);
                if (item.online == 1)
                    onlineMembers++;
            }

            _squadContext.UpdateInformationsSquad(_mySquad, _userSquadMembers, _settingsSquad);
        }
    }

    private void OnSetupEmblem( string emblemId )
    {
        _squadContext.RefreshSquadEmblem( emblemId );
    }

    /// <summary>
    /// Rebuilds the tabs for the current membership and selects tab 0; CollectInfoSquad also uses
    /// this for null data.
    /// </summary>
    private void KickYouFromSquad()
    {
        ResetSubmenu();
        SelectTabSubMenu(0, FingerGestures.SwipeDirection.None);
    }
    #endregion

    private void OnCreateNameInputValueChange(string text)
    {
        // An unfinished fade is killed, so the new one starts from the current alpha.
        if(_nameCreateButtonAlphaTween != null && _nameCreateButtonAlphaTween.IsPlaying())
        {
            _nameCreateButtonAlphaTween.Kill();
        }

        // At 3 or more characters the create button fades to alpha 1 over 0.3 seconds; otherwise
        // it fades to 0. The 3 matches the minimum used in name validation here.
        if(text.Length >= 3)
        {
            _nameCreateButtonAlphaTween = DOTween.To(
                    () => { return _squadContext.ButtonCreateAlpha; },
                    val => { _squadContext.ButtonCreateAlpha = val; },
                    1f,
                    0.3f
                ).SetAutoKill(true);
        }
        else
        {
            _nameCreateButtonAlphaTween = DOTween.To(
                    () => { return _squadContext.ButtonCreateAlpha; },
                    val => { _squadContext.ButtonCreateAlpha = val; },
                    0f,
                    0.3f
                ).SetAutoKill(true);
        }
        
    }

    private void UpdateSquadContext(CustomPlayerDatas player)
    {
        // Stores the fresh player data, so own-message checks use the current id, then refreshes
        // either the members or the recommendations depending on membership.
        _playerData = player;

        if (IsInClan() == true)
        {
            CollectInfoSquad(_squadLobbyModel.GetMySquadLobbyData());
        }
        else
        {
            AddListRecommendedSquad();
        }
    }

    private void OnGetSquadJoinRequests(List<SquadJoinRequestData> requestsDataList)
    {
        _squadContext.AddJoinRequestItems(requestsDataList);
    }

    /// <summary>
    /// Relabels the tabs by rebuilding them, then selects the current id again; this needs a tab to
    /// have been selected already.
    /// </summary>
    private void ChangeLanguage(LanguageManager languageManager)
    {
        _squadContext.ChangeLanguage();
        ResetSubmenu();
        SelectTabSubMenu(_currentTab.idTab, FingerGestures.SwipeDirection.None);
    }

    private void OnRemoveJoinRequest(string UID)
    {
        _squadContext.RemoveJoinRequest(UID);
    }

    private void OnNotifyJoinSquadRequest()
    {
        // A join request refetches the list only while the requests tab is open; otherwise the
        // fetch on entering that tab covers it.
        if(_currentTab.TabType == SubTabType.squad_requests)
        {
            _squadLobbyModel.GetSquadJoinRequests();
        }
    }
    private void OnEnable()
    {
        // Needs ActivateWeaponContextController to have run first, because it uses the cached view
        // and model.
        RegisterEventSquadContext();

        _squadContext.ChangeLanguage();
        if (IsInClan() == true)
        {
            ResetSubmenu();

            // Tab 0 is looked up in the freshly built list; for members, ResetSubmenu always
            // creates it.
            var menu = _listTabsSubMenu.Find(f => f.idTab == 0);
            SelectTabSubMenu(menu.idTab, FingerGestures.SwipeDirection.None);

            ShowWindow();
        }
        else
        {
            // Non-members get the recommendations loaded before their single tab is built and
            // selected.
            AddListRecommendedSquad();
            ResetSubmenu();
            SelectTabSubMenu(0, FingerGestures.SwipeDirection.None);
        }
    }

    private void OnDisable()
    {
        // The chat is reported closed before the handlers are removed.
        NotifyCloseSquadChat();

        UnregisterEventSquadContext();
    }

    /// <summary>
    /// Отписываемся от делегатов
    /// </summary>
    public void UnregisterEventSquadContext()
    {
        // Checking that GameEnvironment and LanguageManager exist lets this run during teardown,
        // when those singletons may already be gone.
        if ( GameEnvironment.HasInstance )
        {
            _chatEntity.ActionSquadMessageBroadcast -= GetChatMessage;

            GameEnvironment.Instance.Player.ActionUpdateData -= UpdateSquadContext;

            GameEnvironment.Instance.Squad.ActionMessagesRestored -= RestoreClanChatMessages;

            if ( GameEnvironment.Instance.LobbyModel != null )
            {
                //события при входе в клан
                _squadLobbyModel.ActionIncreaseSquadCapacity -= AnswerIncreaseSquad;
                _squadLobbyModel.ActionUpdatePlayerSquad -= CollectInfoSquad;
                _squadLobbyModel.ActionSuccseccFindSquad -= AnswerFindSquad;
                _squadLobbyModel.ActionSquadNotFound -= OpenWindowSquadNotFound;                
                _squadLobbyModel.ActionUpdateNameSquad -= AnswerUpdateSquadName;
                _squadLobbyModel.ActionUpdateSloganSquad -= AnswerUpdateSquadInfo;
                _squadLobbyModel.ActionSetEmblem -= OnSetupEmblem;
                _squadLobbyModel.ActionUpdateRecommendedSquad -= AddListRecommendedSquad;
                _squadLobbyModel.ActionKickPlayerSquad -= CollectInfoSquad;
                _squadLobbyModel.ActionGetSquadJoinRequests -= OnGetSquadJoinRequests;
                _squadLobbyModel.ActionRemoveJoinRequest -= OnRemoveJoinRequest;
                _squadLobbyModel.ActionRemoveJoinRequest -= OnRemoveJoinRequest;
                _squadLobbyModel.ActionNotifyJoinSquadRequest -= OnNotifyJoinSquadRequest;
                GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications -= UpdateNotifications;

                GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad -= KickYouFromSquad;
            }
        }
        
        if(LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;

        if(InputNameCreateSquad != null)
        {
            // RemoveAllListeners clears every onValueChanged listener on the field, not only the
            // one added in RegisterEventSquadContext.
            InputNameCreateSquad.onValueChanged.RemoveAllListeners();
        }
    }

    /// <summary>
    /// The default argument lets ResetSubmenu call this with no argument; events for other lobby
    /// states are ignored.
    /// </summary>
    private void UpdateNotifications(StateTypeLobby stateTypeLobby = StateTypeLobby.SquardContextLobby)
    {
        if(stateTypeLobby != StateTypeLobby.SquardContextLobby)
        {
            return;
        }

        var notificationsModel = GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel;
        var notificationSubTypes = notificationsModel.GetSubTabsByLobbyState(stateTypeLobby);
        foreach (var tabType in notificationSubTypes)
        {
            // Sub-types with no matching tab in the view, such as join requests for a non-member,
            // are skipped.
            var tab = _squadContext.ItemsSubMenu.Find(f => f.TabType == tabType);
            if(tab == null)
            {
                continue;
            }
            
            var count = notificationsModel.GetNotificationsCount(tabType);
            // A count above zero shows the badge, and the count itself is stored alongside it.
            tab.IsMessage = count > 0;
            tab.IdCountMessage = count;
        }
    }
}
