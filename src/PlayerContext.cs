/*
 * Backs the battle HUD and the battle statistics table through data binding: each private Property
 * or Collection field is exposed by a public wrapper that bound UI elements read and write.
 * GoToState picks which of four windows is active. The update methods merge incoming
 * PlayerStatisticData lists into table rows, add rows for new players, drop rows for players who
 * are gone, and re-sort by points. Rows live either in the single free-for-all collection or in
 * the blue and red clan collections. PlayerID and the local player model's killer id decide
 * own-row colours and killer marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

public class PlayerContext : Context
{

    /// <summary>
    /// Each Property field below holds the value behind the public property of the matching name.
    /// The wrappers only read and write Value, so every assignment made through them reaches the
    /// elements bound to that property.
    /// </summary>
    private readonly Property<string> repeatButtonTextProperty = new Property<string>();
    private readonly Property<string> reviveButtonTextProperty = new Property<string>();
    private readonly Property<string> buyTextProperty = new Property<string>();
    private readonly Property<string> forTextProperty = new Property<string>();
    private readonly Property<string> lockReviveButtonTextProperty = new Property<string>();
    private readonly Property<string> leaveButtonTextProperty = new Property<string>();
    private readonly Property<string> tableRankTextProperty = new Property<string>();
    private readonly Property<string> tableNameTextProperty = new Property<string>();
    private readonly Property<string> tableWeaponTextProperty = new Property<string>();
    private readonly Property<string> tableRankPointsTextProperty = new Property<string>();
    private readonly Property<string> roundCompletedTextProperty = new Property<string>();
    private readonly Property<string> menuTextProperty = new Property<string>();
    private readonly Property<string> respawnTimeLeftProperty = new Property<string>();
    private readonly Property<string> voteTimeLeftProperty = new Property<string>();
    private readonly Property<string> persentHeathPlayerProperty = new Property<string>();
    private readonly Property<float> sliderPointsClansProperty = new Property<float>();
    private readonly Property<string> pointsBlueClanProperty = new Property<string>();
    private readonly Property<string> pointsRedClanProperty = new Property<string>();
    private readonly Property<string> blueClanNameProperty = new Property<string>();
    private readonly Property<Sprite> blueClanEmblemIconProperty = new Property<Sprite>();
    private readonly Property<string> redClanNameProperty = new Property<string>();
    private readonly Property<Sprite> redClanEmblemIconProperty = new Property<Sprite>();
    private readonly Property<float> healthPlayerProperty = new Property<float>();
    private readonly Property<float> healthLinePlayerProperty = new Property<float>();
    private readonly Property<float> healthMobProperty = new Property<float>();
    private readonly Property<float> healthLineMobProperty = new Property<float>();
    private readonly Property<float> equipmentDefenceMobRatioProperty = new Property<float>();
    private readonly Property<string> persentHeathMobProperty = new Property<string>();
    private readonly Property<float> timerSessionProperty = new Property<float>();
    private readonly Property<int> realCurrencyProperty = new Property<int>();
    private readonly Property<int> ticketsPackPriceProperty = new Property<int>();
    private readonly Property<int> ticketsPackAmountProperty = new Property<int>();
    private readonly Property<int> countTicketsProperty = new Property<int>();
    private readonly Property<float> ringTimeLeftDeathProperty = new Property<float>();
    private readonly Property<float> ringTimeLeftEndGameProperty = new Property<float>();
    private readonly Property<bool> isBattleProperty = new Property<bool>();
    private readonly Property<bool> isStatisticProperty = new Property<bool>();
    private readonly Property<bool> isDeathProperty = new Property<bool>();
    private readonly Property<bool> isEndGameProperty = new Property<bool>();
    private readonly Property<bool> isMyRepeatProperty = new Property<bool>();
    private readonly Property<bool> isShowButtonRepeatProperty = new Property<bool>();
    private readonly Property<float> statisticWindowScrollbarValueProperty = new Property<float>();
    private readonly Property<bool> isShowButtonReviveProperty = new Property<bool>();
    private readonly Property<bool> isShowButtonLeaveProperty = new Property<bool>();
    private readonly Property<float> equipmentHealthSliderProperty = new Property<float>();
    private readonly Property<float> invisibilityHUDAlphaProperty = new Property<float>();
    private readonly Property<string> invisibilityTimerTextProperty = new Property<string>();
    private readonly Property<float> nightVisionHUDAlphaProperty = new Property<float>();
    private readonly Property<string> nightVisionTimerTextProperty = new Property<string>();
    private readonly Property<float> changePositionHUDAlphaProperty = new Property<float>();
    private readonly Property<string> placeNumberTextProperty = new Property<string>();
    private readonly Property<string> killsTextProperty = new Property<string>();
    private readonly Property<string> deathsTextProperty = new Property<string>();
    private readonly Property<Vector3> crosshairScaleProperty = new Property<Vector3>();
    private readonly Property<int> ticketsToReviveProperty = new Property<int>();

    /// <summary>
    /// Rows of the free-for-all table. Whenever this collection has any rows, the row helpers below
    /// (NewRoundGame, SelectMyStatistic, ShowPlayerRepeatYes, ClearMyKiller, ShowMyKiller, sorting)
    /// work on it alone and ignore both clan collections.
    /// </summary>
    private readonly Collection<GridStatisticBattleRoomData> items = new Collection<GridStatisticBattleRoomData>();
    /// <summary>
    /// Rows of the blue team table, filled from the first team list; the red collection below is
    /// filled from the second list. The row helpers only reach these two while Items is empty, and
    /// each team is ranked separately.
    /// </summary>
    private readonly Collection<GridStatisticBattleRoomData> itemsBlueClan = new Collection<GridStatisticBattleRoomData>();
    private readonly Collection<GridStatisticBattleRoomData> itemsRedClan = new Collection<GridStatisticBattleRoomData>();
    private readonly Collection<NoSpecialContextTextData> itemsDamageMob = new Collection<NoSpecialContextTextData>();
    public List<GridStatisticBattleRoomData> ItemClan = new List<GridStatisticBattleRoomData>();

    private readonly Property<bool> showButtonStatBattleProperty = new Property<bool>();

    private BattleStateType _lastStateType = BattleStateType.None;

    /// <summary>
    /// Services cached from the GameEnvironment singleton by the constructor. They stay null if no
    /// instance existed at construction, so the update methods that call into _playerModel,
    /// _battleModel or _staticData need that instance to have been present.
    /// </summary>
    private BattleStateContext _currentState;
    private GameEnvironment _gameEnviroment;
    private INetworkProvider _netProvider;
    private IResourcesEntity _resources;
    private IStaticData _staticData;
    private BattleSceneManager _battleSceneManager;
    private IPlayerEntity _playerEntity;
    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;
    /// <summary>
    /// Local player's id in the battle, set by GetMyID and compared with row ids to pick the
    /// own-row colour. It is 0 until GetMyID runs, so updates made earlier treat the row with id 0
    /// as the local player.
    /// </summary>
    public int PlayerID;

    public PlayerContext()
    {
        // Without a GameEnvironment instance the constructor returns at once: no services are
        // cached and InitDefaults does not run, so the localized labels and the stat tab are never
        // filled for this context.
        if (!MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            return;
        }
        _gameEnviroment = MonoBehaviourSingleton<GameEnvironment>.Instance;
        _netProvider = _gameEnviroment.NetProvider;
        _resources = _gameEnviroment.Resources;
        _staticData = _gameEnviroment.StaticData;
        _battleSceneManager = BattleSceneManager.Instance;
        _playerEntity = _gameEnviroment.Player;
        _battleModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
        // _playerModel is the local player's battle model; every update method reads its killer id
        // and its current life state from it.
        _playerModel = _battleModel.PlayerModel;

        ClearMyKiller();
        // Fills the fixed labels from localization and resets the stat tab; it must run after the
        // services above only in the sense that it runs last, since it uses Localization alone.
        InitDefaults();
    }

    public string RepeatButtonText
    {
        get { return repeatButtonTextProperty.Value; }
        set { repeatButtonTextProperty.Value = value; }
    }

    public string ReviveButtonText
    {
        get { return reviveButtonTextProperty.Value; }
        set { reviveButtonTextProperty.Value = value; }
    }

    public string BuyText
    {
        get { return buyTextProperty.Value; }
        set { buyTextProperty.Value = value; }
    }

    public string ForText
    {
        get { return forTextProperty.Value; }
        set { forTextProperty.Value = value; }
    }

    public string LockReviveButtonText
    {
        get { return lockReviveButtonTextProperty.Value; }
        set { lockReviveButtonTextProperty.Value = value; }
    }

    public string LeaveButtonText
    {
        get { return leaveButtonTextProperty.Value; }
        set { leaveButtonTextProperty.Value = value; }
    }

    public string TableRankText
    {
        get { return tableRankTextProperty.Value; }
        set { tableRankTextProperty.Value = value; }
    }

    public string TableNameText
    {
        get { return tableNameTextProperty.Value; }
        set { tableNameTextProperty.Value = value; }
    }

    public string TableWeaponText
    {
        get { return tableWeaponTextProperty.Value; }
        set { tableWeaponTextProperty.Value = value; }
    }

    public string TableRankPointsText
    {
        get { return tableRankPointsTextProperty.Value; }
        set { tableRankPointsTextProperty.Value = value; }
    }

    public string RoundCompletedText
    {
        get { return roundCompletedTextProperty.Value; }
        set { roundCompletedTextProperty.Value = value; }
    }

    public string MenuText
    {
        get { return menuTextProperty.Value; }
        set { menuTextProperty.Value = value; }
    }

    /// <summary>
    /// Remaining respawn seconds as text, written by SetRespawnTimeLeft.
    /// </summary>
    public string RespawnTimeLeft
    {
        get { return respawnTimeLeftProperty.Value; }
        set { respawnTimeLeftProperty.Value = value; }
    }

    public string VoteTimeLeft
    {
        get { return voteTimeLeftProperty.Value; }
        set { voteTimeLeftProperty.Value = value; }
    }

    public string PersentHeathPlayer
    {
        get { return persentHeathPlayerProperty.Value; }
        set { persentHeathPlayerProperty.Value = value; }
    }

    public float SliderPointsClans
    {
        get { return sliderPointsClansProperty.Value; }
        set { sliderPointsClansProperty.Value = value; }
    }

    public string PointsBlueClan
    {
        get { return pointsBlueClanProperty.Value; }
        set { pointsBlueClanProperty.Value = value; }
    }

    public string PointsRedClan
    {
        get { return pointsRedClanProperty.Value; }
        set { pointsRedClanProperty.Value = value; }
    }

    public string BlueClanName
    {
        get { return blueClanNameProperty.Value; }
        set { blueClanNameProperty.Value = value; }
    }

    public Sprite BlueClanEmblemIcon
    {
        get { return blueClanEmblemIconProperty.Value; }
        set { blueClanEmblemIconProperty.Value = value; }
    }

    public string RedClanName
    {
        get { return redClanNameProperty.Value; }
        set { redClanNameProperty.Value = value; }
    }

    public Sprite RedClanEmblemIcon
    {
        get { return redClanEmblemIconProperty.Value; }
        set { redClanEmblemIconProperty.Value = value; }
    }

    public float HealthPlayer
    {
        get { return healthPlayerProperty.Value; }
        set { healthPlayerProperty.Value = value; }
    }

    public float HealthLinePlayer
    {
        get { return healthLinePlayerProperty.Value; }
        set { healthLinePlayerProperty.Value = value; }
    }

    public float HealthMob
    {
        get { return healthMobProperty.Value; }
        set { healthMobProperty.Value = value; }
    }

    /// <summary>
    /// Displayed mob health as a fraction, moved toward its target by SweetHealthbarMob, which also
    /// derives PersentHeathMob from it.
    /// </summary>
    public float HealthLineMob
    {
        get { return healthLineMobProperty.Value; }
        set { healthLineMobProperty.Value = value; }
    }

    /// <summary>
    /// Drained by SweetHealthbarMob once the mob health line has reached its target.
    /// </summary>
    public float EquipmentDefenceMobRatio
    {
        get { return equipmentDefenceMobRatioProperty.Value; }
        set { equipmentDefenceMobRatioProperty.Value = value; }
    }

    public string PersentHeathMob
    {
        get { return persentHeathMobProperty.Value; }
        set { persentHeathMobProperty.Value = value; }
    }

    public float TimerSession
    {
        get { return timerSessionProperty.Value; }
        set { timerSessionProperty.Value = value; }
    }

    public int RealCurrency
    {
        get { return realCurrencyProperty.Value; }
        set { realCurrencyProperty.Value = value; }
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

    public int CountTickets
    {
        get { return countTicketsProperty.Value; }
        set { countTicketsProperty.Value = value; }
    }

    /// <summary>
    /// Fraction of the death-window ring left: GoToState sets it to 1 when the death window opens
    /// and SweetRingDeath runs it down toward 0.
    /// </summary>
    public float RingTimeLeftDeath
    {
        get { return ringTimeLeftDeathProperty.Value; }
        set { ringTimeLeftDeathProperty.Value = value; }
    }

    /// <summary>
    /// Same as RingTimeLeftDeath, for the end-game window and SweetRingEndGame.
    /// </summary>
    public float RingTimeLeftEndGame
    {
        get { return ringTimeLeftEndGameProperty.Value; }
        set { ringTimeLeftEndGameProperty.Value = value; }
    }

    public bool IsBattle
    {
        get { return isBattleProperty.Value; }
        set { isBattleProperty.Value = value; }
    }

    public bool IsStatistic
    {
        get { return isStatisticProperty.Value; }
        set { isStatisticProperty.Value = value; }
    }

    public bool IsDeath
    {
        get { return isDeathProperty.Value; }
        set { isDeathProperty.Value = value; }
    }

    public bool IsEndGame
    {
        get { return isEndGameProperty.Value; }
        set { isEndGameProperty.Value = value; }
    }

    /// <summary>
    /// Local repeat vote flag; it keeps Button_TimerRepeat from sending more than one request, and
    /// GoToState clears it on every state change.
    /// </summary>
    public bool IsMyRepeat
    {
        get { return isMyRepeatProperty.Value; }
        set { isMyRepeatProperty.Value = value; }
    }

    public bool IsShowButtonRepeat
    {
        get { return isShowButtonRepeatProperty.Value; }
        set { isShowButtonRepeatProperty.Value = value; }
    }

    public float StatisticWindowScrollbarValue
    {
        get { return statisticWindowScrollbarValueProperty.Value; }
        set { statisticWindowScrollbarValueProperty.Value = value; }
    }

    public bool IsShowButtonRevive
    {
        get { return isShowButtonReviveProperty.Value; }
        set { isShowButtonReviveProperty.Value = value; }
    }

    public bool IsShowButtonLeave
    {
        get { return isShowButtonLeaveProperty.Value; }
        set { isShowButtonLeaveProperty.Value = value; }
    }

    public float EquipmentHealthSlider
    {
        get { return equipmentHealthSliderProperty.Value; }
        set { equipmentHealthSliderProperty.Value = value; }
    }

    public float InvisibilityHUDAlpha
    {
        get { return invisibilityHUDAlphaProperty.Value; }
        set { invisibilityHUDAlphaProperty.Value = value; }
    }

    public string InvisibilityTimerText
    {
        get { return invisibilityTimerTextProperty.Value; }
        set { invisibilityTimerTextProperty.Value = value; }
    }

    public float NightVisionHUDAlpha
    {
        get { return nightVisionHUDAlphaProperty.Value; }
        set { nightVisionHUDAlphaProperty.Value = value; }
    }

    public string NightVisionTimerText
    {
        get { return nightVisionTimerTextProperty.Value; }
        set { nightVisionTimerTextProperty.Value = value; }
    }

    public float ChangePositionHUDAlpha
    {
        get { return changePositionHUDAlphaProperty.Value; }
        set { changePositionHUDAlphaProperty.Value = value; }
    }

    public string PlaceNumberText
    {
        get { return placeNumberTextProperty.Value; }
        set { placeNumberTextProperty.Value = value; }
    }

    public string KillsText
    {
        get { return killsTextProperty.Value; }
        set { killsTextProperty.Value = value; }
    }

    public string DeathsText
    {
        get { return deathsTextProperty.Value; }
        set { deathsTextProperty.Value = value; }
    }

    public Vector3 CrosshairScale
    {
        get { return crosshairScaleProperty.Value; }
        set { crosshairScaleProperty.Value = value; }
    }

    public int TicketsToRevive
    {
        get { return ticketsToReviveProperty.Value; }
        set { ticketsToReviveProperty.Value = value; }
    }

    /// <summary>
    /// Returns the collection itself, not a copy, so callers and bound views see and change the
    /// same rows that the update methods edit.
    /// </summary>
    public Collection<GridStatisticBattleRoomData> Items
    {
        get { return items; }
    }

    public Collection<GridStatisticBattleRoomData> ItemsBlueClan
    {
        get { return itemsBlueClan; }
    }

    public Collection<GridStatisticBattleRoomData> ItemsRedClan
    {
        get { return itemsRedClan; }
    }

    public Collection<NoSpecialContextTextData> ItemsDamageMob
    {
        get { return itemsDamageMob; }
    }

    public bool ShowButtonStatBattle
    {
        get { return showButtonStatBattleProperty.Value; }
        set { showButtonStatBattleProperty.Value = value; }
    }

    private void InitDefaults()
    {
        // The revive text is the upper-cased word followed by a space and an opening parenthesis,
        // so anything appended later follows inside the bracket.
        ReviveButtonText = string.Format("{0} (", Localization.CheckKey("TK_REVIVE_NAME").ToUpper());
        LockReviveButtonText = string.Format("{0}", Localization.CheckKey("TK_REVIVELOCK_NAME").ToUpper());
        BuyText = string.Format("{0}", Localization.CheckKey("TK_BUY_NAME").ToUpper());
        ForText = string.Format("{0}", Localization.CheckKey("TK_FOR_NAME").ToUpper());
        LeaveButtonText = string.Format("{0}", Localization.CheckKey("TK_LEAVEBATTLE_NAME").ToUpper());
        // The four table headers and the menu text keep their localized case; the button texts and
        // the round-completed text are upper-cased.
        TableRankText = string.Format("{0}", Localization.CheckKey("TK_TABLE_RANK_NAME"));
        TableNameText = string.Format("{0}", Localization.CheckKey("TK_TABLE_NAME_NAME"));
        TableWeaponText = string.Format("{0}", Localization.CheckKey("TK_TABLE_WEAPON_NAME"));
        TableRankPointsText = string.Format("{0}", Localization.CheckKey("TK_TABLE_RANKPOINTS_NAME"));
        RoundCompletedText = string.Format("{0}", Localization.CheckKey("TK_ROUNDCOMPLETED_NAME").ToUpper());
        MenuText = string.Format("{0}", Localization.CheckKey("TK_MENU_NAME"));
        RepeatButtonText = string.Format("{0}", Localization.CheckKey("TK_REPEATGAME_NAME").ToUpper());
        // Starts the stat tab at place 0 with zero kills and deaths, so the place text is "№0"
        // with the sign inside a size-25 rich text tag.
        UpdateStatTab(0, 0, 0);
    }

    /// <summary>
    /// Switches the visible window: the four window flags are mutually exclusive, and the three
    /// statistics windows also re-sort the table on entry so places are current when it appears.
    /// </summary>
    public void GoToState(BattleStateType state)
    {
        // All four window flags and the local repeat vote are cleared first, so exactly one window
        // flag is true after a valid state. An unknown state throws only after this clearing,
        // which leaves all four false and _lastStateType set to the bad value.
        _lastStateType = state;
        IsBattle = false;
        IsStatistic = false;
        IsDeath = false;
        IsEndGame = false;
        IsMyRepeat = false;

        switch (state)
        {
            case BattleStateType.InBattlePlayerWindow:
                // The repeat button is shown only when a NetController instance exists and the
                // tutorial step is at least 14. Otherwise IsShowButtonRepeat keeps whatever value
                // it already had, since this method never sets it to false.
                if (NetController.Instance != null && _playerEntity.GetData().tutorialStep >= 14)
                {
                    IsShowButtonRepeat = true;
                }

                IsBattle = true;
                break;
            case BattleStateType.StatisticWindow:
                IsStatistic = true;
                // The scrollbar value is reset to 1 each time the statistics window opens, and the
                // table is re-sorted with the force flag.
                StatisticWindowScrollbarValue = 1.0f;
                SortAllItems(true);
                break;
            case BattleStateType.StatisticDeathWindow:
                // The ring starts full at 1 and SweetRingDeath then runs it down; the end-game
                // case below does the same with its own ring.
                RingTimeLeftDeath = 1.0f;
                IsDeath = true;
                SortAllItems(true);
                break;
            case BattleStateType.StatisticEndGameWindow:
                RingTimeLeftEndGame = 1.0f;
                IsEndGame = true;
                SortAllItems(true);
                break;
            default:
                throw new ArgumentOutOfRangeException("state", state, null);
        }
    }

    public void UpdateStatTab(int place, int kills, int deaths)
    {
        // Place goes behind a rich text size tag, kills and deaths as plain numbers. For example,
        // place 3 with 5 kills and 2 deaths gives "<size=25>№</size>3", "5" and "2".
        PlaceNumberText = string.Format("<size=25>№</size>{0}", place);
        KillsText = string.Format("{0}", kills);
        DeathsText = string.Format("{0}", deaths);
    }

    ///внутренняя логика работы с моделями
    public void Button_TimerRepeat()
    {
        // Guard so that repeated presses send only one WannaPlayEvent per state; GoToState clears
        // IsMyRepeat, which allows one more request after the next state change.
        if (IsMyRepeat)
        {
            return;
        }

        IsMyRepeat = true;
        // The waiting text replaces the repeat label and stays until something assigns
        // RepeatButtonText again; GoToState does not restore it.
        RepeatButtonText = Localization.CheckKey("TK_WAITREPEATGAME_NAME").ToUpper();
        _netProvider.WannaPlayEvent();
    }

    public void NewRoundGame()
    {
        // Resets every row for a new round in whichever layout is in use: repeat votes cleared and
        // colours set to white.
        if (this.Items.Count > 0)
        {
            foreach (var item in this.Items)
            {
                item.RepeatYesPlayerInBattle = false;
                item.ColorPlayerInBattle = Color.white;
            }
        }
        else
        {
            foreach (var itemBlue in this.ItemsBlueClan)
            {
                itemBlue.RepeatYesPlayerInBattle = false;
                itemBlue.ColorPlayerInBattle = Color.white;
            }

            foreach (var itemRed in this.ItemsRedClan)
            {
                itemRed.RepeatYesPlayerInBattle = false;
                itemRed.ColorPlayerInBattle = Color.white;
            }
        }

        // These two calls must come after the loops: the loops paint every row white, and
        // SelectMyStatistic then repaints the local player's row, so reversing the order would
        // lose the highlight.
        ClearMyKiller();
        SelectMyStatistic();
    }

    public void SetVoteTimeLeft(int seconds)
    {
        VoteTimeLeft = string.Format("{0}", seconds);
    }

    public void SetRespawnTimeLeft(int seconds)
    {
        RespawnTimeLeft = seconds.ToString();
    }

    /// <summary>
    /// Paints the local player's row NORMAL_BLUE in the active layout. Other rows are not touched,
    /// so it only highlights; it never resets a previous highlight.
    /// </summary>
    public void SelectMyStatistic()
    {
        if (this.Items.Count > 0)
        {
            foreach (var item in this.Items)
            {
                // Matching is by id alone, so with PlayerID still at 0 the row with id 0, if any,
                // gets the highlight.
                if (this.PlayerID == item.IDPlayerInBattle)
                {
                    item.ColorPlayerInBattle = Utils.ColorForObject(TypeColors.NORMAL_BLUE);
                }
            }
        }
        else
        {
            foreach (var itemBlue in this.ItemsBlueClan)
            {
                if (this.PlayerID == itemBlue.IDPlayerInBattle)
                {
                    itemBlue.ColorPlayerInBattle = Utils.ColorForObject(TypeColors.NORMAL_BLUE);
                }
            }

            foreach (var itemRed in this.ItemsRedClan)
            {
                if (this.PlayerID == itemRed.IDPlayerInBattle)
                {
                    itemRed.ColorPlayerInBattle = Utils.ColorForObject(TypeColors.NORMAL_BLUE);
                }
            }
        }
    }

    public void GetMyID(int myID)
    {
        // Only stores the id; rows already built keep their colours until the next update or
        // SelectMyStatistic recolours them.
        this.PlayerID = myID;
    }

    /// <summary>
    /// Marks the rows of a player who voted to repeat the game. Marks are only set here and are
    /// cleared again by NewRoundGame; an id with no row changes nothing.
    /// </summary>
    public void ShowPlayerRepeatYes(int playerId)
    {
        if (this.Items.Count > 0)
        {
            foreach (var item in this.Items)
            {
                if (playerId == item.IDPlayerInBattle)
                {
                    item.RepeatYesPlayerInBattle = true;
                }
            }
        }
        else
        {
            foreach (var itemBlue in this.ItemsBlueClan)
            {
                if (playerId == itemBlue.IDPlayerInBattle)
                {
                    itemBlue.RepeatYesPlayerInBattle = true;
                }
            }

            foreach (var itemRed in this.ItemsRedClan)
            {
                if (playerId == itemRed.IDPlayerInBattle)
                {
                    itemRed.RepeatYesPlayerInBattle = true;
                }
            }
        }
    }

    ///метод инициализации или удаление его с наших меток
    public void ClearMyKiller()
    {
        // Clears the killer mark on every row of the active layout. With all three collections
        // empty, as right after construction, it does nothing.
        if (this.Items.Count > 0)
        {
            foreach (var item in this.Items)
            {
                item.IsKillerPlayerInBattle = false;
            }
        }
        else
        {
            foreach (var itemBlue in this.ItemsBlueClan)
            {
                itemBlue.IsKillerPlayerInBattle = false;
            }

            foreach (var itemRed in this.ItemsRedClan)
            {
                itemRed.IsKillerPlayerInBattle = false;
            }
        }
    }

    /// <summary>
    /// Each row's killer mark is cleared before the id check in the same pass, so after the call
    /// only rows whose id equals killerID are marked. An id that matches no row simply clears every
    /// mark.
    /// </summary>
    public void ShowMyKiller(int killerID)
    {
        if (this.Items.Count > 0)
        {
            foreach (var item in this.Items)
            {
                item.IsKillerPlayerInBattle = false;
                if (killerID == item.IDPlayerInBattle)
                {
                    item.IsKillerPlayerInBattle = true;
                }
            }
        }
        else
        {
            foreach (var itemBlue in this.ItemsBlueClan)
            {
                itemBlue.IsKillerPlayerInBattle = false;
                if (killerID == itemBlue.IDPlayerInBattle)
                {
                    itemBlue.IsKillerPlayerInBattle = true;
                }
            }

            foreach (var itemRed in this.ItemsRedClan)
            {
                itemRed.IsKillerPlayerInBattle = false;
                if (killerID == itemRed.IDPlayerInBattle)
                {
                    itemRed.IsKillerPlayerInBattle = true;
                }
            }
        }
    }

    /// <summary>
    /// Advances the mob health line by one frame. startHP is a by-value parameter, so the caller
    /// must pass the current HealthLineMob each frame to get a continuous slide toward endHP.
    /// </summary>
    public void SweetHealthbarMob(float scale, float startHP, float endHP)
    {
        // Rate factor for draining EquipmentDefenceMobRatio, relative to scale.
        float slowMaxMoveSpeed = 1.5f;
        if (startHP > endHP)
        {
            // One frame's step, not clamped at endHP, so the line can land up to one step below
            // the target; the next call then sees startHP <= endHP and snaps it up to endHP.
            // Example: startHP 0.75, endHP 0.5, scale 2 and deltaTime 0.0625 give 0.75 - 0.125 =
            // 0.625.
            startHP -= scale * Time.deltaTime;
        }
        else
        {
            // Once the target is reached the line holds at endHP and the defence ratio drains at
            // 1.5 × scale per second while positive. Its last step can take it slightly below
            // zero, where it then stays.
            startHP = endHP;
            if (this.EquipmentDefenceMobRatio > 0)
            {
                this.EquipmentDefenceMobRatio -= scale * slowMaxMoveSpeed * Time.deltaTime;
            }
        }

        this.HealthLineMob = startHP;
        // Percent text is rounded up. Continuing the example, 0.625 × 100 = 62.5, and the ceiling
        // gives "63%".
        PersentHeathMob = string.Format("{0}%", Math.Ceiling(this.HealthLineMob * 100));
    }

    /// <summary>
    /// Runs the death ring down by deltaTime / timeFull per call, so it goes from 1 to 0 in about
    /// timeFull seconds. For example, timeFull 5 at 60 frames per second takes about 300 calls.
    /// </summary>
    public void SweetRingDeath(float timeFull)
    {
        // The check is made before the step, so the value stops one step below zero. A timeFull of
        // 0 gives an infinite step, which drops the ring below zero on the first call.
        if (RingTimeLeftDeath >= 0)
        {
            RingTimeLeftDeath -= Time.deltaTime / timeFull;
        }
    }

    /// <summary>
    /// Same countdown for the end-game ring, driven by the caller's timeFull.
    /// </summary>
    public void SweetRingEndGame(float timeFull)
    {
        if (RingTimeLeftEndGame >= 0)
        {
            RingTimeLeftEndGame -= Time.deltaTime / timeFull;
        }
    }

    /// <summary>
    /// During battle the table is left unsorted unless forced, so rows do not jump while fighting.
    /// Outside battle, or with isForceUpdate, it sorts and renumbers places.
    /// </summary>
    private void SortAllItems(bool isForceUpdate = false)
    {
        if (!this.IsBattle || isForceUpdate)
        {
            this.SortItemsObjectsInContainer();
        }
    }

    ///метод обновления и сортировки статистики 

    private void SortItemsObjectsInContainer()
    {
        if (this.Items.Count > 0)
        {
            // ToList materializes the ordering before Clear; OrderByDescending is lazy, so without
            // it clearing would empty the source before it was read. The sort is stable, so
            // players with equal points keep their current relative order.
            var sorted = this.Items.OrderByDescending(x => x.IntPointsPlayerInBattle).ToList();
            this.Items.Clear();
            for (int i = 0; i < sorted.Count; i++)
            {
                var itemBlue = sorted[i];
                // Places are 1-based and follow the sorted order. For example, points 30, 50 and
                // 10 end up as 50 → "1", 30 → "2" and 10 → "3".
                itemBlue.Place = string.Format("{0}", i + 1);
                this.Items.Add(itemBlue);
            }
        }
        else
        {
            // Both teams are ordered before either collection is cleared, and each team is
            // numbered from 1 on its own.
            var sortedBlue = this.ItemsBlueClan.OrderByDescending(x => x.IntPointsPlayerInBattle).ToList();
            var sortedRed = this.ItemsRedClan.OrderByDescending(x => x.IntPointsPlayerInBattle).ToList();

            this.ItemsBlueClan.Clear();
            this.ItemsRedClan.Clear();

            for (int i = 0; i < sortedRed.Count; i++)
            {
                var itemRed = sortedRed[i];
                itemRed.Place = string.Format("{0}", i + 1);
                this.ItemsRedClan.Add(itemRed);
            }


            for (int i = 0; i < sortedBlue.Count; i++)
            {
                var itemBlue = sortedBlue[i];
                itemBlue.Place = string.Format("{0}", i + 1);
                this.ItemsBlueClan.Add(itemBlue);
            }
        }
    }

    /// <summary>
    /// Merges a fresh snapshot of the blue team: existing rows get current points, kills and
    /// deaths, colour, killer and assist marks; rows for absent players are dropped outside the end
    /// game; new players get rows; then the table is sorted unless in battle.
    /// </summary>
    public void UpdateBlueItems(List<PlayerStatisticData> team)
    {
        // Rows to remove are collected here and removed in a second loop, so the collection is
        // never changed while it is being enumerated.
        List<GridStatisticBattleRoomData> temp = new List<GridStatisticBattleRoomData>();
        foreach (var itemBlue in this.ItemsBlueClan)
        {
            var player = team.Find(statPlayer => statPlayer.id == itemBlue.IDPlayerInBattle);
            if (player != null)
            {
                // A row is the killer only when the model reports a killer id and that id equals
                // the row's id; with no killer reported, no row matches.
                bool isKiller = _playerModel.GetKillerId() == itemBlue.IDPlayerInBattle && _playerModel.GetKillerId() != null;

                itemBlue.IntPointsPlayerInBattle = player.points;
                itemBlue.PointsPlayerInBattle = Utils.SweetMoney(player.points);
                itemBlue.KillDeathPlayerInBattle = string.Format("{0} / {1}", player.kill, player.death);
                // Colour rule used throughout: the local player's row gets MESSAGE_TEXT_BLUE,
                // other players are white while hp is above 0 and WHITE_ALFA60 at hp 0 or below.
                itemBlue.ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                itemBlue.IsKillerPlayerInBattle = isKiller;
                // Assist mark is set only while the local player is in the Die state, the battle
                // model counts this player as an enemy assistance, and the player is not the
                // killer.
                itemBlue.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(player.id) && !isKiller;
            }

            // While IsEndGame is true, rows of players missing from the list are kept, so the
            // end-game table does not lose players who left.
            if (!this.IsEndGame && !team.Exists(f => f.id == itemBlue.IDPlayerInBattle))
            {
                temp.Add(itemBlue);
            }
        }

        foreach (var killed in temp)
        {
            this.ItemsBlueClan.Remove(killed);
        }

        // New rows are added before sorting so they get places too; because SortAllItems is not
        // forced, both happen only outside battle.
        AddNewItemBlue(team);
        SortAllItems();
    }

    /// <summary>
    /// Same merge as UpdateBlueItems, applied to the red team collection with the second team's
    /// list.
    /// </summary>
    public void UpdateRedItems(List<PlayerStatisticData> team)
    {
        List<GridStatisticBattleRoomData> temp = new List<GridStatisticBattleRoomData>();
        foreach (var itemRed in this.ItemsRedClan)
        {
            var player = team.Find(statPlayer => statPlayer.id == itemRed.IDPlayerInBattle);
            if (player != null)
            {
                bool isKiller = _playerModel.GetKillerId() == itemRed.IDPlayerInBattle && _playerModel.GetKillerId() != null;

                itemRed.IntPointsPlayerInBattle = player.points;
                itemRed.PointsPlayerInBattle = Utils.SweetMoney(player.points);
                itemRed.KillDeathPlayerInBattle = string.Format("{0} / {1}", player.kill, player.death);
                itemRed.ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                itemRed.IsKillerPlayerInBattle = isKiller;
                itemRed.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(player.id) && !isKiller;
            }
            if (!this.IsEndGame && !team.Exists(f => f.id == itemRed.IDPlayerInBattle))
            {
                temp.Add(itemRed);
            }
        }

        foreach (var killed in temp)
        {
            this.ItemsRedClan.Remove(killed);
        }

        AddNewItemRed(team);
        SortAllItems();
    }

    /// <summary>
    /// Adds a zeroed row for each blue team player who has none yet. The check runs against the
    /// live collection, so a player listed twice still gets one row.
    /// </summary>
    private void AddNewItemBlue(List<PlayerStatisticData> team)
    {
        foreach (var player in team)
        {
            if (this.ItemsBlueClan.Find(item => item.IDPlayerInBattle == player.id) == null)
            {
                // Rank icon and avatar are read from this model, so GetPlayerModelById must return
                // a model for every id in team or building the row throws.
                IPrimitivePlayerModel playerModel = _battleModel.GetPlayerModelById(player.id);
                WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(player.weapon);

                // New blue rows start with zero stats and no killer or assist mark. Real points
                // and kills arrive with the next update call, and names of players with a negative
                // id come from GetBotName.
                this.ItemsBlueClan.Add(new GridStatisticBattleRoomData
                {
                    IDPlayerInBattle = player.id,
                    ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                    NamePlayerInBattle = player.id >= 0 ? player.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(player.name, player.id)),
                    WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                    IntKillsPlayerInBattle = 0,
                    IntDeathPlayerInBattle = 0,
                    IntPointsPlayerInBattle = 0,
                    KillDeathPlayerInBattle = string.Format("{0} / {1}", 0, 0),
                    PointsPlayerInBattle = "0",
                    RepeatYesPlayerInBattle = false,
                    IsKillerPlayerInBattle = false,
                    RankLevel = string.Empty,
                    PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                    AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                    IsAssistanceKiller = false
                });
            }
        }
    }

    private void AddNewItemRed(List<PlayerStatisticData> team)
    {
        foreach (var player in team)
        {
            if (this.ItemsRedClan.Find(item => item.IDPlayerInBattle == player.id) == null)
            {
                IPrimitivePlayerModel playerModel = _battleModel.GetPlayerModelById(player.id);
                WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(player.weapon);

                // Same row as for blue, except that the killer mark is computed from the model at
                // creation and IsAssistanceKiller keeps the row type's default.
                this.ItemsRedClan.Add(new GridStatisticBattleRoomData
                {
                    IDPlayerInBattle = player.id,
                    ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                    NamePlayerInBattle = player.id >= 0 ? player.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(player.name, player.id)),
                    WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                    IntKillsPlayerInBattle = 0,
                    IntDeathPlayerInBattle = 0,
                    IntPointsPlayerInBattle = 0,
                    KillDeathPlayerInBattle = string.Format("{0} / {1}", 0, 0),
                    PointsPlayerInBattle = "0",
                    RepeatYesPlayerInBattle = false,
                    IsKillerPlayerInBattle = _playerModel.GetKillerId() == player.id && _playerModel.GetKillerId() != null ? true : false,
                    RankLevel = string.Empty,
                    PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                    AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                });
            }
        }
    }

    /// <summary>
    /// Refreshes the stats of existing clan rows after a hit. It adds and removes no rows, skips a
    /// team list that is null or empty, and leaves killer marks as they are, using isKiller only to
    /// suppress the assist mark.
    /// </summary>
    public void UpdateItemsClanPlayerHit(List<PlayerStatisticData> firstTeam, List<PlayerStatisticData> secondTeam)
    {
        if (firstTeam != null && firstTeam.Count > 0)
        {
            foreach (var playerStatisticData in firstTeam)
            {
                var playerModel = _battleModel.GetPlayerModelById(playerStatisticData.id);
                foreach (var itemBlue in this.ItemsBlueClan)
                {
                    if (playerStatisticData.id == itemBlue.IDPlayerInBattle)
                    {
                        bool isKiller = _playerModel.GetKillerId() == itemBlue.IDPlayerInBattle && _playerModel.GetKillerId() != null;

                        itemBlue.IntPointsPlayerInBattle = playerStatisticData.points;
                        itemBlue.PointsPlayerInBattle = Utils.SweetMoney(playerStatisticData.points);
                        itemBlue.KillDeathPlayerInBattle = string.Format("{0} / {1}", playerStatisticData.kill, playerStatisticData.death);
                        itemBlue.ColorPlayerInBattle = (playerStatisticData.id != this.PlayerID) ? ((playerStatisticData.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                        itemBlue.RankLevel = string.Empty;
                        itemBlue.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(playerStatisticData.id) && !isKiller;
                    }
                }
            }
        }

        // Second team maps to the red collection, mirroring the first team and blue above.
        if (secondTeam != null && secondTeam.Count > 0)
        {
            foreach (var playerStatisticData in secondTeam)
            {
                var playerModel = _battleModel.GetPlayerModelById(playerStatisticData.id);
                foreach (var itemRed in this.ItemsRedClan)
                {
                    if (playerStatisticData.id == itemRed.IDPlayerInBattle)
                    {
                        bool isKiller = _playerModel.GetKillerId() == itemRed.IDPlayerInBattle && _playerModel.GetKillerId() != null;

                        itemRed.IntPointsPlayerInBattle = playerStatisticData.points;
                        itemRed.PointsPlayerInBattle = Utils.SweetMoney(playerStatisticData.points);
                        itemRed.KillDeathPlayerInBattle = string.Format("{0} / {1}", playerStatisticData.kill, playerStatisticData.death);
                        itemRed.ColorPlayerInBattle = (playerStatisticData.id != this.PlayerID) ? ((playerStatisticData.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                        itemRed.RankLevel = string.Empty;
                        itemRed.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(playerStatisticData.id) && !isKiller;
                    }
                }
            }
        }

        // Not forced, so during battle the new points do not reorder the table.
        SortAllItems();
    }

    /// <summary>
    /// Rebuilds both clan tables from the final lists. Neither list may be null, since the foreach
    /// loops would throw. Rows get final stats, no dimming for dead players, and no killer or
    /// assist marks.
    /// </summary>
    public void EndGameStatisticTeam(List<PlayerStatisticData> firstTeam, List<PlayerStatisticData> secondTeam)
    {
        this.ItemsBlueClan.Clear();


        foreach (var playerBlue in firstTeam)
        {
            var playerModel = _battleModel.GetPlayerModelById(playerBlue.id);
            WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(playerBlue.weapon);

            // End-game colour ignores hp: only the local player's row differs from white.
            this.ItemsBlueClan.Add(new GridStatisticBattleRoomData
            {
                IDPlayerInBattle = playerBlue.id,
                NamePlayerInBattle = playerBlue.id >= 0 ? playerBlue.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(playerBlue.name, playerBlue.id)),
                IntPointsPlayerInBattle = playerBlue.points,
                PointsPlayerInBattle = Utils.SweetMoney(playerBlue.points),
                KillDeathPlayerInBattle = string.Format("{0} / {1}", playerBlue.kill, playerBlue.death),
                WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                ColorPlayerInBattle = (playerBlue.id != this.PlayerID) ? Color.white : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                RankLevel = string.Empty,
                PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                IsAssistanceKiller = false
            });
        }

        this.ItemsRedClan.Clear();
        foreach (var playerRed in secondTeam)
        {
            var playerModel = _battleModel.GetPlayerModelById(playerRed.id);
            WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(playerRed.weapon);

            this.ItemsRedClan.Add(new GridStatisticBattleRoomData
            {
                IDPlayerInBattle = playerRed.id,
                NamePlayerInBattle = playerRed.id >= 0 ? playerRed.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(playerRed.name, playerRed.id)),
                IntPointsPlayerInBattle = playerRed.points,
                PointsPlayerInBattle = Utils.SweetMoney(playerRed.points),
                KillDeathPlayerInBattle = string.Format("{0} / {1}", playerRed.kill, playerRed.death),
                WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                ColorPlayerInBattle = (playerRed.id != this.PlayerID) ? Color.white : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                RankLevel = string.Empty,
                PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                IsAssistanceKiller = false
            });
        }

        // Forced sort, so places are assigned even if IsBattle is still true.
        this.SortAllItems(true);
    }

    ///передаем или добавляем данные из модели другой классу игроков одиночной игры
    public void UpdateSingleItems(List<PlayerStatisticData> players)
    {
        // Updates existing free-for-all rows in place. Unlike the team version, rows of players
        // missing from the list are never removed here.
        foreach (var item in this.Items)
        {
            var player = players.Find(statPlayer => statPlayer.id == item.IDPlayerInBattle);
            if (player != null)
            {
                bool isKiller = _playerModel.GetKillerId() == item.IDPlayerInBattle && _playerModel.GetKillerId() != null;

                item.IntPointsPlayerInBattle = player.points;
                item.PointsPlayerInBattle = Utils.SweetMoney(player.points);
                item.KillDeathPlayerInBattle = string.Format("{0} / {1}", player.kill, player.death);
                item.ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                item.IsKillerPlayerInBattle = isKiller;
                item.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(player.id) && !isKiller;
            }
        }

        // Rows for newly listed players are added before sorting so they get places; the sort is
        // not forced, so in battle both the order and the places wait.
        AddNewItemSingle(players);

        SortAllItems();
    }

    private void AddNewItemSingle(List<PlayerStatisticData> players)
    {
        // The existence check runs against a snapshot taken before any adds. A player id that
        // appears twice in players therefore gets two rows, unlike the clan versions, which check
        // the live collection.
        List<GridStatisticBattleRoomData> copyItems = this.Items.ToList();
        foreach (var player in players)
        {
            if (!copyItems.Exists(f => f.IDPlayerInBattle == player.id))
            {
                IPrimitivePlayerModel playerModel = _battleModel.GetPlayerModelById(player.id);
                WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(player.weapon);

                // New single-mode rows start with zero stats, and the killer mark is computed from
                // the model at creation.
                this.Items.Add(new GridStatisticBattleRoomData
                {
                    IDPlayerInBattle = player.id,
                    ColorPlayerInBattle = (player.id != this.PlayerID) ? ((player.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                    NamePlayerInBattle = player.id >= 0 ? player.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(player.name, player.id)),
                    WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                    IntKillsPlayerInBattle = 0,
                    IntDeathPlayerInBattle = 0,
                    IntPointsPlayerInBattle = 0,
                    KillDeathPlayerInBattle = string.Format("{0} / {1}", 0, 0),
                    PointsPlayerInBattle = "0",
                    RepeatYesPlayerInBattle = false,
                    IsKillerPlayerInBattle = _playerModel.GetKillerId() == player.id && _playerModel.GetKillerId() != null ? true : false,
                    RankLevel = string.Empty,
                    PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                    AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                    IsAssistanceKiller = false
                });
            }
        }
    }

    ///обнавление данных при стычке игроков
    public void UpdateItemsSinglePlayerHit(List<PlayerStatisticData> players)
    {
        // Refreshes stats of existing free-for-all rows only; players without a row are ignored,
        // and killer marks are left unchanged.
        foreach (var playerStatisticData in players)
        {
            foreach (var item in this.Items)
            {
                if (playerStatisticData.id == item.IDPlayerInBattle)
                {
                    bool isKiller = _playerModel.GetKillerId() == item.IDPlayerInBattle && _playerModel.GetKillerId() != null;


                    item.IntPointsPlayerInBattle = playerStatisticData.points;
                    item.PointsPlayerInBattle = Utils.SweetMoney(playerStatisticData.points);
                    item.KillDeathPlayerInBattle = string.Format("{0} / {1}", playerStatisticData.kill, playerStatisticData.death);
                    item.ColorPlayerInBattle = (playerStatisticData.id != this.PlayerID) ? ((playerStatisticData.hp > 0) ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA60)) : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE);
                    item.IsAssistanceKiller = _playerModel.GetCurrentStateType() == PlayerBattleState.Die && _battleModel.IsEnemyAssistance(playerStatisticData.id) && !isKiller;
                }
            }
        }
        SortAllItems();
    }

    /// <summary>
    /// Rebuilds the free-for-all table from the final list with final stats and no marks. The list
    /// must not be null.
    /// </summary>
    public void EndGameStatisticSingle(List<PlayerStatisticData> players)
    {
        this.Items.Clear();

        foreach (var playerData in players)
        {
            var playerModel = _battleModel.GetPlayerModelById(playerData.id);
            WeaponBalanceData specificWeaponData = _staticData.GetWeaponDataFromID(playerData.weapon);

            // Colour ignores hp here as in the team end game; repeat votes and killer marks start
            // cleared.
            GridStatisticBattleRoomData player = new GridStatisticBattleRoomData
            {
                IDPlayerInBattle = playerData.id,
                NamePlayerInBattle = playerData.id >= 0 ? playerData.name : string.Format("{0}", BattleSceneManager.Instance.GetBotName(playerData.name, playerData.id)),
                IntPointsPlayerInBattle = playerData.points,
                PointsPlayerInBattle = Utils.SweetMoney(playerData.points),
                KillDeathPlayerInBattle = string.Format("{0} / {1}", playerData.kill, playerData.death),
                WeaponPlayerInBattle = specificWeaponData != null ? Localization.CheckKey(specificWeaponData.name) : string.Empty,
                RepeatYesPlayerInBattle = false,
                IsKillerPlayerInBattle = false,
                ColorPlayerInBattle = (playerData.id != this.PlayerID) ? Color.white : Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                RankLevel = string.Empty,
                PlayerRankIcon = Utils.GetRankIconByLevel(playerModel.GetLevel(), playerModel.GetSkillRating()),
                AvatarPlayerInBattle = Utils.GetPlayerAvatarById(playerModel.GetAvatarId()),
                IsAssistanceKiller = false
            };
            // Rows are added in list order and no sort runs here; places and ordering come from a
            // later forced sort, such as the one GoToState runs on entering the end-game window.
            this.Items.Add(player);
        }
    }
}
