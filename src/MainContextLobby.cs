/*
 * Holds the bindable state of the lobby's main window: the player header (name, rank, currencies,
 * energy, clan, VIP), the item presentation panel, the mode backgrounds and the notice and award
 * collections. It also owns one sub-context per lobby window. GoToState is the hub for moving
 * between windows. It calls UnloadState, which records the outgoing window and its submenu tab and
 * then unloads it. It then picks the new sub-context by enum, tints its icon, loads it, optionally
 * selects a tab and raises ActionContextStateChanged. Click handlers and GoToLastState all route
 * through GoToState. DOTween drives the background fades, button blinks and tech-rating count.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Surrogates;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

/// <summary>
/// Контекст главного окна лобби.
/// </summary>
public class MainContextLobby : Context
{
    #region Variables

    /// <summary>
    /// Id последней сабвкладки.
    /// </summary>
    private int _lastStateSubmenuId = -1;

    /// <summary>
    /// Последний выбранный стейт лобби.
    /// </summary>
    private StateTypeLobby _lastStateType;

    /// <summary>
    /// Starts with an empty handler, so GoToState can raise it without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public event Action<StateTypeLobby> ActionContextStateChanged = _ => { };

    /// <summary>
    /// Null until the first GoToState call. UnloadState and the same-state checks in GoToState both
    /// test for null before using it.
    /// </summary>
    public BaseStateContextLobby CurrentState;

    /// <summary>
    /// Each private Property or Collection backs the matching public CLR property below, which the
    /// data-binding layer reads and observes; assign through the public property so bound views see
    /// the change.
    /// </summary>
    private readonly Property<string> weaponButtonNameProperty = new Property<string>();
    private readonly Property<string> equipButtonNameProperty = new Property<string>();
    private readonly Property<bool> isShowWeaponButtonNameProperty = new Property<bool>();
    private readonly Property<bool> isShowEquipButtonNameProperty = new Property<bool>();

    private readonly Property<string> myNameProperty = new Property<string>();
    private readonly Property<string> myRankExperienceProperty = new Property<string>();
    private readonly Property<string> myRangProperty = new Property<string>();
    private readonly Property<Sprite> myRangIconProperty = new Property<Sprite>();
    private readonly Property<int> myTechRatingProperty = new Property<int>();
    private readonly Property<int> myRangLevelProperty = new Property<int>();
    private readonly Property<float> myRangPointProperty = new Property<float>();
    private readonly Property<string> myCoinCountProperty = new Property<string>();
    private readonly Property<string> myDonateCountProperty = new Property<string>();
    private readonly Property<string> myTicketCountProperty = new Property<string>();
    private readonly Property<float> myEnergyProperty = new Property<float>();
    private readonly Property<int> myEnergyCountProperty = new Property<int>();

    private readonly Property<string> myEnergyTimerProperty = new Property<string>();
    private readonly Property<int> ticketsPackPriceProperty = new Property<int>();
    private readonly Property<int> ticketsPackAmountProperty = new Property<int>();
    private readonly Property<string> myClanNameProperty = new Property<string>();
    private readonly Property<int> myClanBattleCountProperty = new Property<int>();
    private readonly Property<bool> isClanProperty = new Property<bool>();
    private readonly Property<bool> isPresentationProperty = new Property<bool>();
    private readonly Property<bool> isWeaponPresentationProperty = new Property<bool>();
    /// <summary>
    /// Alpha for the presentation panel, kept as a float so it can be driven gradually rather than
    /// only switched on or off.
    /// </summary>
    private readonly Property<float> presentationAlphaProperty = new Property<float>();
    private readonly Property<string> presentationTargetNameProperty = new Property<string>();
    private readonly Property<string> presentationTitleProperty = new Property<string>();
    private readonly Property<string> presentationInfoBottomProperty = new Property<string>();
    /// <summary>
    /// The collections are readonly and exposed only through getters, so callers change their
    /// contents but never replace the instance a view is bound to.
    /// </summary>
    private readonly Collection<ItemPreviewInfoData> itemsPreviewInfo = new Collection<ItemPreviewInfoData>();
    private readonly Property<bool> isWaitLoadingProperty = new Property<bool>();
    private readonly Property<bool> isShowTargetGunProperty = new Property<bool>();
    private readonly Property<bool> isShowTargetArmorProperty = new Property<bool>();
    /// <summary>
    /// Both background colours start fully transparent in SetDefaultValues and are faded by
    /// UpdateBackgroundImage; only their alpha channel is ever tweened here.
    /// </summary>
    private readonly Property<Color> squadBackgroundColorProperty = new Property<Color>();
    private readonly Property<Color> rankedBackgroundColorProperty = new Property<Color>();
    private readonly Collection<NoticeContextLobby> itemsNote = new Collection<NoticeContextLobby>();
    private readonly Collection<AwardBattleContextLobby> itemsAwardBattle = new Collection<AwardBattleContextLobby>();
    private readonly Property<bool> isShowBattleResultProperty = new Property<bool>();
    /// <summary>
    /// Every background fade tween is tagged with this one id, so UpdateBackgroundImage can stop
    /// all running fades with a single Kill before starting new ones.
    /// </summary>
    private string _backgroundFadeTweenId = "fade.tween.id";
    /// <summary>
    /// Normally 1; the squad blink in BlinkLobbyUnlockButton drives it between 0 and 1 and returns
    /// it to 1 when the sequence ends.
    /// </summary>
    private readonly Property<float> squadButtonAlphaProperty = new Property<float>();
    private readonly Property<Sprite> myAvatarIconProperty = new Property<Sprite>();
    private readonly Property<Sprite> mySquadEmblemIconProperty = new Property<Sprite>();
    private readonly Collection<ItemNoticeButtonProfile> itemsNoticeButtonsProfile = new Collection<ItemNoticeButtonProfile>();

    private readonly Property<Vector3> buttonBattlePositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> buttonBattleEulerAnglesProperty = new Property<Vector3>();
    private readonly Property<bool> isButtonBattleRankedProperty = new Property<bool>();

    private readonly Property<string> vipTextProperty = new Property<string>();
    private readonly Property<bool> isShowVipButtonProperty = new Property<bool>();
    private readonly Property<bool> isVipProperty = new Property<bool>();

    private readonly Property<VipState> vipStateProperty = new Property<VipState>();

    #endregion

    #region Constructor

    /// <summary>
    /// Creates every sub-context up front, so GoToState, UnloadState and SetShadowColorButton can
    /// use them without null checks. Each window keeps its own instance across switches.
    /// </summary>
    public MainContextLobby()
    {
        EquipmentContextLobby = new EquipmentContextLobby();
        WeaponContextLobby = new WeaponContextLobby();
        MyProfileContextLobby = new MyProfileContextLobby();
        SquardContextLobby = new SquardContextLobby();
        InBattleContextLobby = new InBattleContextLobby();
        ShopContextLobby = new ShopContextLobby();
        BattleResultContext = new BattleResultContext();
        SettingsContextLobby = new SettingsContextLobby();
        StatisticPlayerContextLobby = new StatisticPlayerContextLobby();
        StatitsticAnotherPlayerContextLobby = new StatitsticAnotherPlayerContextLobby();
        ViewSquadContextLobby = new ViewSquadContextLobby();
        StoryContextLobby = new StoryContextLobby();
        VipContextLobby = new VipContextLobby();
        MainNotificationsContextLobby = new MainNotificationsContextLobby();
    }

    #endregion

    #region Properties

    /// <summary>
    /// The sub-contexts have public setters. GoToState copies the instance into CurrentState, so a
    /// replacement assigned later is used only from the next transition onward.
    /// </summary>
    public EquipmentContextLobby EquipmentContextLobby { get; set; }

    public WeaponContextLobby WeaponContextLobby { get; set; }

    public MyProfileContextLobby MyProfileContextLobby { get; set; }

    public SquardContextLobby SquardContextLobby { get; set; }

    public InBattleContextLobby InBattleContextLobby { get; set; }

    public ShopContextLobby ShopContextLobby { get; set; }

    public BattleResultContext BattleResultContext { get; set; }

    public SettingsContextLobby SettingsContextLobby { get; set; }

    public StatisticPlayerContextLobby StatisticPlayerContextLobby { get; set; }

    public StatitsticAnotherPlayerContextLobby StatitsticAnotherPlayerContextLobby { get; set; }

    public ViewSquadContextLobby ViewSquadContextLobby { get; set; }

    public VipContextLobby VipContextLobby { get; set; }

    public StoryContextLobby StoryContextLobby { get; set; }

    public MainNotificationsContextLobby MainNotificationsContextLobby { get; set; }

    /// <summary>
    /// The weapon and equipment button captions and their visibility flags are set only from
    /// outside this class.
    /// </summary>
    public string WeaponButtonName
    {
        get { return weaponButtonNameProperty.Value; }
        set { weaponButtonNameProperty.Value = value; }
    }

    public string EquipButtonName
    {
        get { return equipButtonNameProperty.Value; }
        set { equipButtonNameProperty.Value = value; }
    }

    public bool IsShowWeaponButtonName
    {
        get { return isShowWeaponButtonNameProperty.Value; }
        set { isShowWeaponButtonNameProperty.Value = value; }
    }

    public bool IsShowEquipButtonName
    {
        get { return isShowEquipButtonNameProperty.Value; }
        set { isShowEquipButtonNameProperty.Value = value; }
    }

    /// <summary>
    /// Имя игрока.
    /// </summary>
    public string MyName
    {
        get { return myNameProperty.Value; }
        set { myNameProperty.Value = value; }
    }

    /// <summary>
    /// Опыт в текущем рэнге.
    /// </summary>
    public string MyRankExperience
    {
        get { return myRankExperienceProperty.Value; }
        set { myRankExperienceProperty.Value = value; }
    }

    /// <summary>
    /// Имя рэнга игрока.
    /// </summary>
    public string MyRang
    {
        get { return myRangProperty.Value; }
        set { myRangProperty.Value = value; }
    }

    /// <summary>
    /// Иконка рэнга игрока.
    /// </summary>
    public Sprite MyRangIcon
    {
        get { return myRangIconProperty.Value; }
        set { myRangIconProperty.Value = value; }
    }

    /// <summary>
    /// Текущий тех рейтинг игрока.
    /// </summary>
    public int MyTechRating
    {
        get { return myTechRatingProperty.Value; }
        set { myTechRatingProperty.Value = value; }
    }

    /// <summary>
    /// Уровень рэнга.
    /// </summary>
    public int MyRangLevel
    {
        get { return myRangLevelProperty.Value; }
        set { myRangLevelProperty.Value = value; }
    }

    /// <summary>
    /// Текущее значение рэнга.
    /// </summary>
    public float MyRangPoint
    {
        get { return myRangPointProperty.Value; }
        set { myRangPointProperty.Value = value; }
    }

    /// <summary>
    /// Количество игровой валюты.
    /// </summary>
    public string MyCoinCount
    {
        get { return myCoinCountProperty.Value; }
        set { myCoinCountProperty.Value = value; }
    }

    /// <summary>
    /// Количество донат валюты.
    /// </summary>
    public string MyDonateCount
    {
        get { return myDonateCountProperty.Value; }
        set { myDonateCountProperty.Value = value; }
    }

    /// <summary>
    /// Количество билетов.
    /// </summary>
    public string MyTicketCount
    {
        get { return myTicketCountProperty.Value; }
        set { myTicketCountProperty.Value = value; }
    }

    /// <summary>
    /// Текущая энергия.
    /// </summary>
    public float MyEnergy
    {
        get { return myEnergyProperty.Value; }
        set { myEnergyProperty.Value = value; }
    }

    /// <summary>
    /// Количество заполненых баренчиков энергии.
    /// </summary>
    public int MyEnergyCount
    {
        get { return myEnergyCountProperty.Value; }
        set { myEnergyCountProperty.Value = value; }
    }

    /// <summary>
    /// Время до след.энерги.
    /// </summary>
    public string MyEnergyTimer
    {
        get { return myEnergyTimerProperty.Value; }
        // The text is written by ShowTimerEnergy, either as a two-part "00:00" countdown or as the
        // localized full-energy caption.
        set { myEnergyTimerProperty.Value = value; }
    }

    public int TicketsPackPrice
    {
        get { return ticketsPackPriceProperty.Value; }
        set { ticketsPackPriceProperty.Value = value; }
    }

    public int TicketsPackAmount
    {
        get { return ticketsPackAmountProperty.Value; }
        set { ticketsPackAmountProperty.Value = value; }
    }

    /// <summary>
    /// Имя клана.
    /// </summary>
    public string MyClanName
    {
        get { return myClanNameProperty.Value; }
        set { myClanNameProperty.Value = value; }
    }

    /// <summary>
    /// Количество боёв в клане.
    /// </summary>
    public int MyClanBattleCount
    {
        get { return myClanBattleCountProperty.Value; }
        set { myClanBattleCountProperty.Value = value; }
    }

    /// <summary>
    /// Клан игрока.
    /// </summary>
    public bool IsClan
    {
        get { return isClanProperty.Value; }
        set { isClanProperty.Value = value; }
    }

    /// <summary>
    /// Показывать информацию о предмете в текущем окне.
    /// </summary>
    public bool IsPresentation
    {
        get { return isPresentationProperty.Value; }
        set { isPresentationProperty.Value = value; }
    }

    /// <summary>
    /// Показывать ли информацию о предмете (true -- оружие, false -- броня).
    /// </summary>
    public bool IsWeaponPresentation
    {
        get { return isWeaponPresentationProperty.Value; }
        set { isWeaponPresentationProperty.Value = value; }
    }

    /// <summary>
    /// Альфа канал информации предмета.
    /// </summary>
    public float PresentationAlpha
    {
        get { return presentationAlphaProperty.Value; }
        set { presentationAlphaProperty.Value = value; }
    }

    /// <summary>
    /// Информация предмета.
    /// </summary>
    public string PresentationTargetName
    {
        get { return presentationTargetNameProperty.Value; }
        set { presentationTargetNameProperty.Value = value; }
    }

    public string PresentationTitle
    {
        get { return presentationTitleProperty.Value; }
        set { presentationTitleProperty.Value = value; }
    }

    public string PresentationInfoBottom
    {
        get { return presentationInfoBottomProperty.Value; }
        set { presentationInfoBottomProperty.Value = value; }
    }

    /// <summary>
    /// Коллекция инфомационных строк о предмете.
    /// </summary>
    public Collection<ItemPreviewInfoData> ItemsPreviewInfo
    {
        // The getter returns the live collection; AddItemsPreviewInfo is the path here that
        // replaces its whole contents.
        get { return itemsPreviewInfo; }
    }

    /// <summary>
    /// Ожидание загрузки.
    /// </summary>
    public bool IsWaitLoading
    {
        get { return isWaitLoadingProperty.Value; }
        set { isWaitLoadingProperty.Value = value; }
    }

    /// <summary>
    /// Показывать иконку оружия на превью.
    /// </summary>
    public bool IsShowTargetGun
    {
        get { return isShowTargetGunProperty.Value; }
        set { isShowTargetGunProperty.Value = value; }
    }

    /// <summary>
    /// Показывать иконку брони на превью.
    /// </summary>
    public bool IsShowTargetArmor
    {
        get { return isShowTargetArmorProperty.Value; }
        set { isShowTargetArmorProperty.Value = value; }
    }

    public Color SquadBackgroundColor
    {
        get { return squadBackgroundColorProperty.Value; }
        set { squadBackgroundColorProperty.Value = value; }
    }

    public Color RankedBackgroundColor
    {
        get { return rankedBackgroundColorProperty.Value; }
        set { rankedBackgroundColorProperty.Value = value; }
    }

    /// <summary>
    /// Коллекция нотификаций.
    /// </summary>
    public Collection<NoticeContextLobby> ItemsNote
    {
        get { return itemsNote; }
    }

    /// <summary>
    /// Коллекция наград по итогам боя.
    /// </summary>
    public Collection<AwardBattleContextLobby> ItemsAwardBattle
    {
        get { return itemsAwardBattle; }
    }

    /// <summary>
    /// Показывать итоги перед лобби.
    /// </summary>
    public bool IsShowBattleResult
    {
        get { return isShowBattleResultProperty.Value; }
        // Set by BattleResultShow and cleared by BattleResultHide.
        set { isShowBattleResultProperty.Value = value; }
    }

    public float SquadButtonAlpha
    {
        get { return squadButtonAlphaProperty.Value; }
        set { squadButtonAlphaProperty.Value = value; }
    }

    public Sprite MyAvatarIcon
    {
        get { return myAvatarIconProperty.Value; }
        set { myAvatarIconProperty.Value = value; }
    }

    public Sprite MySquadEmblemIcon
    {
        get { return mySquadEmblemIconProperty.Value; }
        set { mySquadEmblemIconProperty.Value = value; }
    }

    /// <summary>
    /// Коллекция кнопок в меню профиля игрока.
    /// </summary>
    public Collection<ItemNoticeButtonProfile> ItemsNoticeButtonsProfile
    {
        get { return itemsNoticeButtonsProfile; }
    }

    public Vector3 ButtonBattlePosition
    {
        get { return buttonBattlePositionProperty.Value; }
        // The battle button's position and rotation are stored as plain Vector3 values for
        // binding; this class only stores them.
        set { buttonBattlePositionProperty.Value = value; }
    }

    public Vector3 ButtonBattleEulerAngles
    {
        get { return buttonBattleEulerAnglesProperty.Value; }
        set { buttonBattleEulerAnglesProperty.Value = value; }
    }

    public bool IsButtonBattleRanked
    {
        get { return isButtonBattleRankedProperty.Value; }
        set { isButtonBattleRankedProperty.Value = value; }
    }

    public string VipText
    {
        get { return vipTextProperty.Value; }
        set { vipTextProperty.Value = value; }
    }

    public bool IsShowVipButton
    {
        get { return isShowVipButtonProperty.Value; }
        set { isShowVipButtonProperty.Value = value; }
    }

    public bool IsVip
    {
        get { return isVipProperty.Value; }
        set { isVipProperty.Value = value; }
    }

    public VipState VipState
    {
        get { return vipStateProperty.Value; }
        set { vipStateProperty.Value = value; }
    }

    #endregion

    #region Public

    /// <summary>
    /// The default empty string clears the VIP caption.
    /// </summary>
    public void SetTimeVipTop(string textTime = "")
    {
        VipText = textTime;
    }

    public void SetVip(bool isVip)
    {
        IsVip = isVip;
    }

    /// <summary>
    /// Only raises the flag that shows battle results before the lobby; the outcome passed in does
    /// not change what is set.
    /// </summary>
    public void BattleResultShow(bool win)
    {
        IsShowBattleResult = true;
    }

    public void BattleResultHide()
    {
        IsShowBattleResult = false;
    }

    /// <summary>
    /// Устанавливает значения по умолчанию.
    /// </summary>
    public void SetDefaultValues()
    {
        // Appends a new notice on every call, so calling this twice leaves two entries in
        // ItemsNote.
        ItemsNote.Add(new NoticeContextLobby());
        IsPresentation = false;
        // Dims the four navigation icons, so none looks selected until GoToState tints one white.
        SetShadowColorButton();
        // Both backgrounds start at alpha 0. The first UpdateBackgroundImage(DEATH_MATCH) from
        // UnloadState therefore finds nothing to fade.
        SquadBackgroundColor = new Color(1f, 1f, 1f, 0f);
        RankedBackgroundColor = new Color(1f, 1f, 1f, 0f);
        IsWaitLoading = false;
        InBattleContextLobby.IsShowBattonBattle = false;
        SquadButtonAlpha = 1f;
    }

    /// <summary>
    /// Возвращает последний устанволенный стейт лобби.
    /// </summary>
    /// <returns>Состояние лобби.</returns>
    public StateTypeLobby GetLastState()
    {
        // This is the value GoToLastState uses. It may be the enum default if no window has been
        // unloaded and SetLastState was never called.
        return _lastStateType;
    }

    public void SetLastState(StateTypeLobby setState)
    {
        _lastStateType = setState;
    }

    /// <summary>
    /// Устанавливает информацию о текущем рэнге.
    /// </summary>
    /// <param name="rang">Рэнг.</param>
    /// <param name="valueSlider">Значение слайдера рэнга.</param>
    public void ShowMyRang(int rang, float valueSlider)
    {
        // The level and slider value are stored as given; no range is checked here.
        MyRangLevel = rang;
        MyRangPoint = valueSlider;
    }

    /// <summary>
    /// The time array must have at least three elements, because indexes 1 and 2 are read. myEnergy
    /// is compared with 1, so any value of 1 or more counts as full.
    /// </summary>
    public void ShowTimerEnergy(int[] time, float myEnergy, int energy)
    {
        if (myEnergy < 1)
        {
            // Both parts are padded to two digits; for example, time {0, 5, 7} gives "05:07".
            MyEnergyTimer = string.Format("{0:00}:{1:00}", time[1], time[2]);
        }
        else
        {
            // The localization key is looked up and its first letter is upper-cased for display.
            MyEnergyTimer = Utils.GetTextFirstUpper(Localization.CheckKey("TK_FULLENERGY_NAME"));
        }

        MyEnergy = myEnergy;
        MyEnergyCount = energy;
    }

    #region Buttons

    public void SetShadowColorButton()
    {
        // Applies the shared 30%-alpha white to the weapon, equipment, profile and squad icons
        // only; other sub-contexts keep whatever colour they last had.
        Color alfa30WhiteColor = Utils.ColorForObject(TypeColors.WHITE_ALFA30);
        WeaponContextLobby.ColorIcon = alfa30WhiteColor;
        EquipmentContextLobby.ColorIcon = alfa30WhiteColor;
        MyProfileContextLobby.ColorIcon = alfa30WhiteColor;
        SquardContextLobby.ColorIcon = alfa30WhiteColor;
    }

    #endregion

    #endregion

    #region State changing
    /// <summary>
    /// Выключение окна.
    /// </summary>
    public void UnloadState()
    {
        // Does nothing before the first GoToState, because there is no current window to close.
        if (CurrentState != null)
        {
            if (LobbySceneManager.HasInstance)
            {
                // An open item presentation is handed to the main controller before leaving, but
                // only if the main context is registered with the scene manager.
                if (LobbySceneManager.HasInstanceMainContext && IsPresentation)
                {
                    LobbySceneManager.Instance.MainContextController.Presentation();
                }
                if (LobbySceneManager.Instance.StatitsticAnotherPlayerContextController != null)
                {
                    // Marks the other-player statistics window for closing whenever any window is
                    // unloaded, not only that one.
                    LobbySceneManager.Instance.StatitsticAnotherPlayerContextController.IsCloseWindow = true;
                }
                // Stops any progress indicator left running by the window being closed.
                LobbySceneManager.Instance.ProgressIndicator.StopIndicator();
            }

            // Weapon and armor statistic panels are cleared for both the own-player and
            // other-player contexts, so none stays open over the next window.
            if (StatisticPlayerContextLobby.IsWeaponStatisticShow)
            {
                StatisticPlayerContextLobby.IsWeaponStatisticShow = false;
            }

            if (StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
            {
                StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow = false;
            }

            if (StatisticPlayerContextLobby.IsArmorStatisticShow)
            {
                StatisticPlayerContextLobby.IsArmorStatisticShow = false;
            }

            if (StatitsticAnotherPlayerContextLobby.IsArmorStatisticShow)
            {
                StatitsticAnotherPlayerContextLobby.IsArmorStatisticShow = false;
            }

            // DEATH_MATCH fades both mode backgrounds to transparent. Every window change
            // therefore starts from the plain background until a mode is chosen again.
            UpdateBackgroundImage(TypeWindowInBattle.DEATH_MATCH);
            // The other-player statistics window is not recorded as the last state. Leaving it
            // keeps the earlier window and tab as the return point.
            if (CurrentState.State != StateTypeLobby.StatitsticAnotherPlayerContextLobby)
            {
                _lastStateType = CurrentState.State;

                // Runs before CurrentState.UnLoad, so the tab ids are read from the controllers
                // while the outgoing window is still loaded. An enum value with no case here
                // throws before the window is unloaded.
                SaveLastStateTabId(_lastStateType);
            }

            CurrentState.UnLoad();

            // Re-dims the navigation icons after the outgoing window is unloaded; GoToState then
            // tints the incoming one white.
            SetShadowColorButton();
        }
    }

    /// <summary>
    /// Возвращает к последнему подключенному стейту.
    /// </summary>
    public void GoToLastState()
    {
        // The stored state and tab are evaluated as arguments before GoToState calls UnloadState,
        // which overwrites them with the window being left. Example: Profile is open, then
        // Settings is opened and toggled closed. This call receives Profile, and afterwards the
        // last state becomes Settings.
        GoToState(_lastStateType, _lastStateSubmenuId);
    }

    /// <summary>
    /// Переход между стейтами.
    /// </summary>
    /// <param name="state"> Состояние лобби. </param>
    /// <param name="tabId"> Индекс таба/вкладки стейта (Если больше 0, иначе вкладка не выбирается). </param>
    public void GoToState(StateTypeLobby state, int tabId = -1)
    {
        // A request for the window already shown returns at once with nothing unloaded. A request
        // for the current but hidden window, once the tutorial is complete, is redirected to the
        // profile window.
        if (CurrentState != null)
        {
            Debug.LogFormat("MainContextLobby->GoToState. state: {0}. currentState: {1}", state, CurrentState.State);
            if (state == CurrentState.State && CurrentState.IsShow)
            {
                Debug.LogFormat("MainContextLobby->GoToState. Trying to load same state!");
                return;
            }
            else if (state == CurrentState.State && !CurrentState.IsShow && TutorialLobbyManager.Instance != null &&
                     TutorialLobbyManager.Instance.GetState() == ETutorialStageType.TutorialComplete)
            {
                // Example: CurrentState is Weapon but hidden, the call asks for Weapon and the
                // tutorial is complete, so Profile is loaded and reported instead.
                state = StateTypeLobby.MyProfileContextLobby;
            }
        }
        else
        {
            Debug.LogFormat("MainContextLobby->GoToState. state: {0}", state);
        }

        // Always runs before the new sub-context is chosen, so the outgoing window is recorded and
        // unloaded even if the switch below then throws for an unknown state.
        UnloadState();

        // While the tutorial is in battle-attention mode, opening any window other than the
        // in-battle one sets the in-battle button blinking.
        if (TutorialLobbyManager.Instance.IsInBattleAttentionMode() && state != StateTypeLobby.InBattleContextLobby)
        {
            LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(true);
        }

        // Each case sets CurrentState and, for the windows that have a navigation icon, tints it
        // white. The equipment case leaves IsShowTargetArmor untouched, and the weapon case leaves
        // IsShowTargetGun untouched. The statistics and story cases change neither preview flag.
        switch (state)
        {
            case StateTypeLobby.EquipmentContextLobby:
                IsShowTargetGun = false;
                CurrentState = EquipmentContextLobby;
                EquipmentContextLobby.ColorIcon = Color.white;
                break;
            case StateTypeLobby.WeaponContextLobby:
                IsShowTargetArmor = false;
                CurrentState = WeaponContextLobby;
                WeaponContextLobby.ColorIcon = Color.white;
                break;
            case StateTypeLobby.MyProfileContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = MyProfileContextLobby;
                MyProfileContextLobby.ColorIcon = Color.white;
                break;
            case StateTypeLobby.SquardContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = SquardContextLobby;
                SquardContextLobby.ColorIcon = Color.white;
                break;
            case StateTypeLobby.InBattleContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = InBattleContextLobby;
                InBattleContextLobby.ColorIcon = Color.white;
                break;
            case StateTypeLobby.ShopContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = ShopContextLobby;
                break;
            case StateTypeLobby.SettingsContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = SettingsContextLobby;
                SettingsContextLobby.IsShowCredits = false;
                break;
            case StateTypeLobby.StatisticPlayerContextLobby:
                CurrentState = StatisticPlayerContextLobby;
                break;
            case StateTypeLobby.StatitsticAnotherPlayerContextLobby:
                CurrentState = StatitsticAnotherPlayerContextLobby;
                break;
            case StateTypeLobby.ViewSquadContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = ViewSquadContextLobby;
                break;
            case StateTypeLobby.StoryContextLobby:
                CurrentState = StoryContextLobby;
                break;
            case StateTypeLobby.VipContextLobby:
                IsShowTargetGun = false;
                IsShowTargetArmor = false;
                CurrentState = VipContextLobby;
                break;
            default:
                // Reached only for enum values with no case. UnloadState has already run by then,
                // so the previous window is closed and no new one is loaded.
                throw new ArgumentOutOfRangeException("state", state, null);
        }

        // The first-swipe flags for weapon and armor are re-armed on every successful transition.
        LobbySceneManager.Instance.IsCanFirstSwipeWeapon = true;
        LobbySceneManager.Instance.IsCanFirstSwipeArmor = true;

        CurrentState.Load();

        // Only positive ids select a tab. For example, OnSquardWindowClick passes 0 and
        // GoToLastState may pass -1, and neither selects one.
        if (tabId > 0)
        {
            SelectStateSubMenu(state, tabId);
        }

        // Reports the state actually loaded, which may be the profile state substituted above
        // rather than the one requested.
        ActionContextStateChanged(state);
    }

    /// <summary>
    /// The scene manager gets the enable action only when this click opens the window. A click
    /// while the window is already shown sends the disable action and stays on the window.
    /// </summary>
    public void OnInBattleWindowClick()
    {
        if (!InBattleContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.InBattleContextLobby);

            LobbySceneManager.Instance.ActionClickButtonBattleContextEnable();
        }
        else
        {
            LobbySceneManager.Instance.ActionClickButtonBattleContextDisable();
        }
    }

    /// <summary>
    /// The tutorial is notified only when this click actually opens the window. The weapon, profile
    /// and squad handlers notify it on every click.
    /// </summary>
    public void OnEquipmentWindowClick()
    {
        if (!EquipmentContextLobby.IsShow)
        {
            TutorialLobbyManager.Instance.ButtonEquipment_Click();
            GoToState(StateTypeLobby.EquipmentContextLobby);
        }
    }

    public void OnWeaponWindowClick()
    {
        if (!WeaponContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.WeaponContextLobby);
        }

        TutorialLobbyManager.Instance.ButtonWeapon_Click();
    }

    public void OnMyProfileWindowClick()
    {
        if (!MyProfileContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.MyProfileContextLobby);
        }

        TutorialLobbyManager.Instance.ButtonProfile_Click();
    }

    /// <summary>
    /// Opens the squad window without a tab id, then selects tab 1 directly on the controller with
    /// SwipeDirection.DefaultNone. GoToState's own tab path uses SwipeDirection.None.
    /// </summary>
    public void OnSquadChatWindowClick()
    {
        if (!SquardContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.SquardContextLobby);

            LobbySceneManager.Instance.SquadContextController.SelectTabSubMenu(1,
                FingerGestures.SwipeDirection.DefaultNone);
        }

        TutorialLobbyManager.Instance.ButtonSquad_Click();
    }

    /// <summary>
    /// Passes 0, which GoToState treats as "no tab", so this handler does not select a squad tab.
    /// </summary>
    public void OnSquardWindowClick()
    {
        if (!SquardContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.SquardContextLobby, 0);
        }
    }

    /// <summary>
    /// Acts as a toggle: a second click while settings are shown returns to the window recorded
    /// before settings opened.
    /// </summary>
    public void OnSettingsClick()
    {
        if (!SettingsContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.SettingsContextLobby);
        }
        else
        {
            GoToLastState();
        }
    }

    public void CloseSettingsClick()
    {
        GoToLastState();
    }

    /// <summary>
    /// Same toggle rule as settings: a second click while the shop is shown returns to the last
    /// recorded window.
    /// </summary>
    public void OnShopClick()
    {
        if (!ShopContextLobby.IsShow)
        {
            GoToState(StateTypeLobby.ShopContextLobby);
        }
        else
        {
            GoToLastState();
        }
    }

    #endregion

    /// <summary>
    /// Обновляет фон в зависимости от режима игры.
    /// </summary>
    /// <param name="battleWindowType"> режим игры. </param>
    public void UpdateBackgroundImage(TypeWindowInBattle battleWindowType)
    {
        // Kills fades still running from an earlier call without completing them. The colours stay
        // at their current alpha and the new fades start from there.
        if (DOTween.IsTweening(_backgroundFadeTweenId))
        {
            DOTween.Kill(_backgroundFadeTweenId);
        }

        // Each branch starts a one-second alpha tween only for a background not already at its
        // target. Example: in RANKED_MATCH with squad alpha 1 and ranked alpha 0, ranked fades 0→1
        // while squad fades 1→0. A mode with no case here only stops the running fades.
        switch (battleWindowType)
        {
            case TypeWindowInBattle.DEATH_MATCH:
                if (SquadBackgroundColor.a != 0)
                {
                    DOTween.ToAlpha(() => SquadBackgroundColor, x => SquadBackgroundColor = x, 0f, 1f)
                           .SetId(_backgroundFadeTweenId);
                }

                if (RankedBackgroundColor.a != 0)
                {
                    DOTween.ToAlpha(() => RankedBackgroundColor, x => RankedBackgroundColor = x, 0f, 1f)
                           .SetId(_backgroundFadeTweenId);
                }
                break;

            // Squad and join modes share one look: the squad background fades in and the ranked
            // background fades out.
            case TypeWindowInBattle.SQUAD_MATCH:
            case TypeWindowInBattle.JOIN_MATCH:
                if (SquadBackgroundColor.a != 1f)
                {
                    DOTween.ToAlpha(() => SquadBackgroundColor, x => SquadBackgroundColor = x, 1f, 1f).SetId(_backgroundFadeTweenId);
                }

                if (RankedBackgroundColor.a != 0)
                {
                    DOTween.ToAlpha(() => RankedBackgroundColor, x => RankedBackgroundColor = x, 0f, 1f)
                           .SetId(_backgroundFadeTweenId);
                }
                break;

            case TypeWindowInBattle.RANKED_MATCH:
                if (RankedBackgroundColor.a != 1f)
                {
                    DOTween.ToAlpha(() => RankedBackgroundColor, x => RankedBackgroundColor = x, 1f, 1f)
                           .SetId(_backgroundFadeTweenId);
                }

                if (SquadBackgroundColor.a != 0)
                {
                    DOTween.ToAlpha(() => SquadBackgroundColor, x => SquadBackgroundColor = x, 0f, 1f)
                           .SetId(_backgroundFadeTweenId);
                }
                break;
        }
    }

    /// <summary>
    /// Clears first, then copies in order. A null list throws at the foreach and leaves the
    /// collection empty.
    /// </summary>
    public void AddItemsPreviewInfo(System.Collections.Generic.List<ItemPreviewInfoData> itemPreviewInfo)
    {
        ItemsPreviewInfo.Clear();
        foreach (var preview in itemPreviewInfo)
        {
            ItemsPreviewInfo.Add(preview);
        }
    }


    /// <summary>
    /// Resets to -1 first, so a state with no tracked submenu never reuses the previous window's
    /// tab. Only the profile, squad and in-battle windows read a tab id from their controllers.
    /// </summary>
    private void SaveLastStateTabId(StateTypeLobby lobbyState)
    {
        _lastStateSubmenuId = -1;

        switch (lobbyState)
        {
            case StateTypeLobby.EquipmentContextLobby:
                break;
            case StateTypeLobby.WeaponContextLobby:
                break;
            case StateTypeLobby.MyProfileContextLobby:
                _lastStateSubmenuId = LobbySceneManager.Instance.MyProfileContextController.GetCurrentSubmenuId();
                break;
            case StateTypeLobby.SquardContextLobby:
                _lastStateSubmenuId = LobbySceneManager.Instance.SquadContextController.GetSelectedSubmenuId();
                break;
            case StateTypeLobby.InBattleContextLobby:
                _lastStateSubmenuId = LobbySceneManager.Instance.InBattleContextController.GetSelectedSubmenuId();
                break;
            case StateTypeLobby.ShopContextLobby:
                break;
            case StateTypeLobby.SettingsContextLobby:
                break;
            case StateTypeLobby.StatisticPlayerContextLobby:
                break;
            case StateTypeLobby.StatitsticAnotherPlayerContextLobby:
                break;
            case StateTypeLobby.ViewSquadContextLobby:
                break;
            case StateTypeLobby.StoryContextLobby:
                break;
            case StateTypeLobby.VipContextLobby:
                break;
            default:
                throw new ArgumentOutOfRangeException("SaveLastStateTabId. state", lobbyState, null);
        }
    }

    /// <summary>
    /// Called only from GoToState with a positive idTab. The equipment and weapon cases ignore
    /// idTab and call their lobby model's swipe with SwipeDirection.None.
    /// </summary>
    private void SelectStateSubMenu(StateTypeLobby lobbyState, int idTab)
    {
        switch (lobbyState)
        {
            case StateTypeLobby.EquipmentContextLobby:
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.SwipeArmor(FingerGestures.SwipeDirection.None);
                break;
            case StateTypeLobby.WeaponContextLobby:
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.SwipeWeapon(FingerGestures.SwipeDirection.None);
                break;
            case StateTypeLobby.MyProfileContextLobby:
                // The profile controller also receives TournamentId.NONE, so no tournament is
                // selected along with the tab.
                LobbySceneManager.Instance.MyProfileContextController.SelectSubmenuItem(idTab,
                    FingerGestures.SwipeDirection.None, TournamentId.NONE);
                break;
            case StateTypeLobby.SquardContextLobby:
                LobbySceneManager.Instance.SquadContextController.SelectTabSubMenu(idTab, FingerGestures.SwipeDirection.None);
                break;
            case StateTypeLobby.InBattleContextLobby:
                LobbySceneManager.Instance.InBattleContextController.SelectTabSubMenu(idTab, FingerGestures.SwipeDirection.None);
                break;
            case StateTypeLobby.ShopContextLobby:
                break;
            case StateTypeLobby.SettingsContextLobby:
                break;
            case StateTypeLobby.StatisticPlayerContextLobby:
                break;
            case StateTypeLobby.StatitsticAnotherPlayerContextLobby:
                break;
            case StateTypeLobby.ViewSquadContextLobby:
                break;
            case StateTypeLobby.StoryContextLobby:
                break;
            // Any state not listed above, including the VIP window, falls here and throws.
            default:
                throw new ArgumentOutOfRangeException("SelectStateSubMenu. state", lobbyState, null);
        }
    }

    #region Blinking button unlocked in lobby

    /// <summary>
    /// Kills any earlier blink tagged with this instance. Its OnKill callback resets that button's
    /// alpha to 1 before the new sequence starts.
    /// </summary>
    private void SetupBlinking(Action<float> setOutput)
    {
        DG.Tweening.DOTween.Kill(this, false);
        Sequence seq = DOTween.Sequence();
        // One loop fades 0→1 over 0.5 s, then 1→0 over 0.3 s. Three loops take about 2.4 s.
        // OnComplete and OnKill both set 1, so the button ends fully visible whether the blink
        // finishes or is cut short.
        seq.Append(DOVirtual.Float(0f, 1f, 0.5f, val => setOutput(val)))
           .Append(DOVirtual.Float(1f, 0f, 0.3f, val => setOutput(val)))
           .OnComplete(() => setOutput(1f))
           .OnKill(() => setOutput(1f))
           .SetLoops(3)
           .SetId(this);
    }

    /// <summary>
    /// Only one blink runs at a time, because each call goes through SetupBlinking's kill. Button
    /// types with no case do nothing and leave any running blink alone.
    /// </summary>
    public void BlinkLobbyUnlockButton(LobbyUnlockBlinkButtonType buttonType)
    {
        switch (buttonType)
        {
            case LobbyUnlockBlinkButtonType.Chat:
                SetupBlinking((value) => { MyProfileContextLobby.ChatButtonAlpha = value; });
                break;

            case LobbyUnlockBlinkButtonType.Cups:
                SetupBlinking((value) => { MyProfileContextLobby.CupsButtonAlpha = value; });
                break;

            case LobbyUnlockBlinkButtonType.Squad:
                SetupBlinking((value) => { SquadButtonAlpha = value; });
                break;

            case LobbyUnlockBlinkButtonType.Achievements:
                SetupBlinking((value) => { MyProfileContextLobby.AchievementsButtonAlpha = value; });
                break;

            case LobbyUnlockBlinkButtonType.DailyQuests:
                SetupBlinking((value) => { MyProfileContextLobby.DailyQuestsButtonAlpha = value; });
                break;
        }
    }

    #endregion

    /// <summary>
    /// Scales the canvas up to 1.2 over 0.1 s, then back to 1 over 0.1 s. The rating counts from
    /// pointsStart to pointsEnd over 0.2 s while the canvas shrinks.
    /// </summary>
    public void AnimationTechRating(Transform canvas, int pointsStart, int pointsEnd)
    {
        ShortcutExtensions.DOScale(canvas, 1.2f, 0.1f).OnComplete(() =>
        {
            ShortcutExtensions.DOScale(canvas, 1, 0.1f);

            DOVirtual.Float(pointsStart, pointsEnd, 0.2f, myTechRating =>
            {
                // The cast truncates, so 100→150 shows whole steps such as 149 for 149.7. The
                // tween's final value makes the rating end exactly at pointsEnd.
                MyTechRating = (int)myTechRating;
            });
        });
    }
}
