/*
 * Holds the bindable state for the camouflage buy button. Each private Property<T> backs a public
 * property, and assigning that property updates its Value, which the data-binding Context exposes
 * to the view. SetButtonBuy writes all of these properties: the caller picks a TypeStateButtonBuy,
 * and the method fills the titles, colours, cost, progress and the group of Is* flags the view
 * uses to choose which panel to show. LockTournamentId must be assigned before a NeedCup call,
 * because that case reads it.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ButtonBuyCamData : Context {
    private readonly Property<Color> colorButtonBuyProperty = new Property<Color>();
    private readonly Property<Color> colorLockProperty = new Property<Color>();
    private readonly Property<string> titleButtonBuyProperty = new Property<string>();
    private readonly Property<Sprite> lockedSpriteProperty = new Property<Sprite>();
    private readonly Property<string> leftPaintButtonBuyProperty = new Property<string>();
    private readonly Property<string> costButtonBuyProperty = new Property<string>();
    private readonly Property<string> progressPointProperty = new Property<string>();
    private readonly Property<float> progressSliderProperty = new Property<float>();
    /// <summary>
    /// Records the last state handled by SetButtonBuy; every case in the switch writes it.
    /// </summary>
    private readonly Property<TypeStateButtonBuy> stateButtonBuyProperty = new Property<TypeStateButtonBuy>();
    //Is Boolean
    private readonly Property<bool> isSetProperty = new Property<bool>();
    private readonly Property<bool> isMoneyProperty = new Property<bool>();
    private readonly Property<bool> isDonateProperty = new Property<bool>();
    private readonly Property<bool> isNeedRankProperty = new Property<bool>();
    private readonly Property<bool> isLockProperty = new Property<bool>();
    /// <summary>
    /// Only the NeedCup and NeedDailyVisit cases write this, and both set it to true. No case here
    /// sets it back to false.
    /// </summary>
    private readonly Property<bool> isUnlockConditionProperty = new Property<bool>();
    private readonly Property<string> unlockConditionTextProperty = new Property<string>();

    /// <summary>
    /// Read only by the NeedCup case. An enum value of 0 is replaced there with TournamentId.Tiger.
    /// </summary>
    public TournamentId LockTournamentId;

    public Color ColorButtonBuy { get { return this.colorButtonBuyProperty.Value; } set { this.colorButtonBuyProperty.Value = value; } }
    public Color ColorLock { get { return this.colorLockProperty.Value; } set { this.colorLockProperty.Value = value; } }
    public string TitleButtonBuy { get { return this.titleButtonBuyProperty.Value; } set { this.titleButtonBuyProperty.Value = value; } }
    public Sprite LockedSprite { get { return this.lockedSpriteProperty.Value; } set { this.lockedSpriteProperty.Value = value; } }
    public string LeftPaintButtonBuy { get { return this.leftPaintButtonBuyProperty.Value; } set { this.leftPaintButtonBuyProperty.Value = value; } }
    public string CostButtonBuy { get { return this.costButtonBuyProperty.Value; } set { this.costButtonBuyProperty.Value = value; } }
    public string ProgressPoint { get { return this.progressPointProperty.Value; } set { this.progressPointProperty.Value = value; } }
    public float ProgressSlider { get { return this.progressSliderProperty.Value; } set { this.progressSliderProperty.Value = value; } }
    public TypeStateButtonBuy StateButtonBuy { get { return this.stateButtonBuyProperty.Value; } set { this.stateButtonBuyProperty.Value = value; } }
    public bool IsSet { get { return this.isSetProperty.Value; } set { this.isSetProperty.Value = value; } }
    public bool IsMoney { get { return this.isMoneyProperty.Value; } set { this.isMoneyProperty.Value = value; } }
    public bool IsDonate { get { return this.isDonateProperty.Value; } set { this.isDonateProperty.Value = value; } }
    public bool IsNeedRank { get { return this.isNeedRankProperty.Value; } set { this.isNeedRankProperty.Value = value; } }
    public bool IsLock { get { return this.isLockProperty.Value; } set { this.isLockProperty.Value = value; } }
    public bool IsUnlockCondition { get { return this.isUnlockConditionProperty.Value; } set { this.isUnlockConditionProperty.Value = value; } }
    public string UnlockConditionText { get { return this.unlockConditionTextProperty.Value; } set { this.unlockConditionTextProperty.Value = value; } }

    /// <summary>
    /// Switches on type and writes only the properties that case lists; anything a case leaves out
    /// keeps its value from earlier calls. countBattle feeds the Set, BuyCoin and BuyDonate text,
    /// dailyVisitNeed is used only by NeedDailyVisit, and camouglage is read only by BuyCoin,
    /// BuyDonate and NeedRank. Types with no case here, such as FreeCost and NeedAchievement,
    /// change nothing.
    /// </summary>
    public void SetButtonBuy(TypeStateButtonBuy type, CamouflageViewData camouglage, int countBattle = 0, int dailyVisitNeed = 1) {
        switch (type) {
            case TypeStateButtonBuy.Set:
                TitleButtonBuy = Localization.CheckKey("TK_ACTIVATED_NAME").ToUpper();
                StateButtonBuy = type;
                // Example: countBattle 3 gives the localized left text, then 3, then the
                // lower-cased battles text, separated by single spaces. This case sets neither
                // ColorButtonBuy nor ColorLock, so both keep their earlier values.
                LeftPaintButtonBuy = string.Format("{0} {1} {2}", Localization.CheckKey("TK_LEFT_NAME"), countBattle, Localization.CheckKey("TK_COUNTBATTLE_NAME").ToLower());
                //Turn ON panel bool check
                IsSet = true;
                IsMoney = false;
                IsDonate = false;
                IsNeedRank = false;
                IsLock = false;
                break;
            case TypeStateButtonBuy.BuyCoin:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_BUYFOR_NAME"));
                // priceMoney is formatted with a plain {0}, so the number is shown exactly as its
                // ToString gives it.
                CostButtonBuy = string.Format("{0}", camouglage.priceMoney);
                LeftPaintButtonBuy = string.Format("{0} {1} {2}", Localization.CheckKey("TK_ACTIVATEON_NAME"), countBattle, Localization.CheckKey("TK_COUNTBATTLE_NAME").ToLower());
                StateButtonBuy = type;
                // Purchasable states use a white lock colour, while the locked states copy the red
                // button colour into ColorLock.
                ColorLock = Color.white;
                //Turn ON panel bool check
                IsSet = false;
                IsMoney = true;
                IsDonate = false;
                IsNeedRank = false;
                IsLock = false;
                break;
            case TypeStateButtonBuy.BuyDonate:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_BUYFOR_NAME"));
                // Same layout as BuyCoin, but priced from priceReal and coloured gold.
                CostButtonBuy = string.Format("{0}", camouglage.priceReal);
                LeftPaintButtonBuy = string.Format("{0} {1} {2}", Localization.CheckKey("TK_ACTIVATEON_NAME"), countBattle, Localization.CheckKey("TK_COUNTBATTLE_NAME").ToLower());
                StateButtonBuy = type;
                ColorLock = Color.white;
                //Turn ON panel bool check
                IsSet = false;
                IsMoney = false;
                IsDonate = true;
                IsNeedRank = false;
                IsLock = false;
                break;
            case TypeStateButtonBuy.NeedRank:
                // Looks up the rank balance entry for the camouflage's unlockLevel. Its lvl, name
                // and exp then drive the title, cost label, icon and progress.
                RanksBalanceData ranks = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRanksDataFromLvl(camouglage.unlockLevel);
                int allRank = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetAllRankPoints();
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0} {1}", Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper(), ranks.lvl);
                CostButtonBuy = string.Format("{0}", Localization.CheckKey(ranks.name));
                LockedSprite = Utils.GetRankIconByLevel(ranks.lvl);
                // Float division: 300 points against an exp of 1200 gives 0.25, and ProgressPoint
                // reads "300/1200". The result is not clamped, so points above exp give more than
                // 1. An exp of 0 yields infinity, or NaN when the points are also 0, instead of an
                // exception.
                ProgressSlider = (float)allRank / (float)ranks.exp;
                ProgressPoint = string.Format("{0}/{1}", allRank, ranks.exp);
                LeftPaintButtonBuy = string.Empty;
                StateButtonBuy = type;
                // Copies the red assigned a few lines above, so this must stay after that
                // assignment.
                ColorLock = ColorButtonBuy;
                //Turn ON panel bool check
                IsSet = false;
                IsNeedRank = true;
                IsMoney = false;
                IsDonate = false;
                // NeedRank does not write IsUnlockCondition, so it keeps whatever value it had
                // before.
                IsLock = true;
                break;
            case TypeStateButtonBuy.NeedCup:
                // Uses Tiger when LockTournamentId is 0. The cup sprite is then chosen from that
                // tournament together with the player's current league.
                TournamentId tournamentId = LockTournamentId == 0 ? TournamentId.Tiger : LockTournamentId;
                LeagueId leagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId();
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_NEEDCUP_NAME").ToUpper());
                LockedSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId, leagueId);
                StateButtonBuy = type;
                ColorLock = ColorButtonBuy;
                //Turn ON panel bool check
                IsSet = false;
                IsNeedRank = false;
                IsMoney = false;
                IsDonate = false;
                IsLock = true;
                IsUnlockCondition = true;
                break;
            case TypeStateButtonBuy.NeedDailyVisit:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_NEED_LOGIN_TITLE").ToUpper());
                // dailyVisitNeed defaults to 1 when the caller omits it.
                UnlockConditionText = string.Format("{0}", dailyVisitNeed);
                LockedSprite = LobbySceneManager.Instance.spritesLobbyContainer.DailyBundleIcon;
                StateButtonBuy = type;
                ColorLock = ColorButtonBuy;
                //Turn ON panel bool check
                IsNeedRank = false;
                IsMoney = false;
                IsDonate = false;
                IsLock = true;
                IsUnlockCondition = true;
                break;
        }
    }
}
