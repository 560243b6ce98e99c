/*
 * Holds the bindable state for a lobby item's buy button and decides which button state the item
 * gets. AddItemButtonBuy turns the item's unlock data and prices into one TypeStateButtonBuy plus
 * a matching argument and passes them to SetButtonBuy. SetButtonBuy writes the title, condition
 * text, colours, sprite, progress and Is* flags that the bound view reads. SetButtonBuy can also
 * be called directly. Each case overwrites only the Property fields it lists, so values from
 * earlier calls can remain.
 */
using System;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ButtonBuyDataLobby : Context {
    private readonly Property<Color> colorButtonBuyProperty = new Property<Color>();
    private readonly Property<Color> colorLockProperty = new Property<Color>();
    private readonly Property<string> titleButtonBuyProperty = new Property<string>();
    private readonly Property<string> unlockConditionTextProperty = new Property<string>();
    private readonly Property<Sprite> lockedSpriteProperty = new Property<Sprite>();
    private readonly Property<string> conditionButtonBuyProperty = new Property<string>();
    private readonly Property<string> progressPointProperty = new Property<string>();
    private readonly Property<float> progressSliderProperty = new Property<float>();
    private readonly Property<TypeStateButtonBuy> stateButtonBuyProperty = new Property<TypeStateButtonBuy>();
    //Is Boolean
    private readonly Property<bool> isMoneyProperty = new Property<bool>();
    private readonly Property<bool> isDonateProperty = new Property<bool>();
    private readonly Property<bool> isNeedRankProperty = new Property<bool>();
    private readonly Property<bool> isLockProperty = new Property<bool>();
    private readonly Property<bool> isUnlockConditionProperty = new Property<bool>();

    /// <summary>
    /// Assigned by AddItemButtonBuy just before the NeedCup call and read by that case; a value of
    /// 0 falls back to TournamentId.Tiger.
    /// </summary>
    public TournamentId LockTournamentId;

    public Color ColorButtonBuy { get { return this.colorButtonBuyProperty.Value; } set { this.colorButtonBuyProperty.Value = value; } }
    public Color ColorLock { get { return this.colorLockProperty.Value; } set { this.colorLockProperty.Value = value; } }
    public string TitleButtonBuy { get { return this.titleButtonBuyProperty.Value; } set { this.titleButtonBuyProperty.Value = value; } }
    public string UnlockConditionText { get { return this.unlockConditionTextProperty.Value; } set { this.unlockConditionTextProperty.Value = value; } }
    public Sprite LockedSprite { get { return this.lockedSpriteProperty.Value; } set { this.lockedSpriteProperty.Value = value; } }
    public string ConditionButtonBuy { get { return this.conditionButtonBuyProperty.Value; } set { this.conditionButtonBuyProperty.Value = value; } }
    public string ProgressPoint { get { return this.progressPointProperty.Value; } set { this.progressPointProperty.Value = value; } }
    public float ProgressSlider { get { return this.progressSliderProperty.Value; } set { this.progressSliderProperty.Value = value; } }
    public TypeStateButtonBuy StateButtonBuy { get { return this.stateButtonBuyProperty.Value; } set { this.stateButtonBuyProperty.Value = value; } }
    public bool IsMoney { get { return this.isMoneyProperty.Value; } set { this.isMoneyProperty.Value = value; } }
    public bool IsDonate { get { return this.isDonateProperty.Value; } set { this.isDonateProperty.Value = value; } }
    public bool IsNeedRank { get { return this.isNeedRankProperty.Value; } set { this.isNeedRankProperty.Value = value; } }
    public bool IsLock { get { return this.isLockProperty.Value; } set { this.isLockProperty.Value = value; } }
    public bool IsUnlockCondition { get { return this.isUnlockConditionProperty.Value; } set { this.isUnlockConditionProperty.Value = value; } }

    /// <summary>
    /// Checks conditions in a fixed priority: an unlock requirement (tournament, then daily visit,
    /// then achievement), then the rank lock, then unlockLevel 1 as free, then a coin price, then a
    /// real price. The first match wins. If nothing matches, no call is made and the button keeps
    /// its previous state.
    /// </summary>
    public void AddItemButtonBuy(int unlockLevel, int moneyPrice, int realPrice, TournamentId lockTournamentId, DailyVisitAwardsBalanceData unlockDailyAwardData, AchievementsBalanceData achievementData, bool isNeedUnlock, bool isRankLock) {
        if (isNeedUnlock) {
            // The field must be set before the call, because the NeedCup case reads
            // LockTournamentId rather than a parameter.
            if (lockTournamentId != TournamentId.None) {
                LockTournamentId = lockTournamentId;
                SetButtonBuy(TypeStateButtonBuy.NeedCup);
            }
            else if (unlockDailyAwardData != null) {
                SetButtonBuy(TypeStateButtonBuy.NeedDailyVisit, dailyVisitNeed: unlockDailyAwardData.dayNumber);
            }
            else if (achievementData != null) {
                // Looks up the achievement by eventId so that its localized name, with the first
                // letter upper-cased, can be joined with achievementData.level converted by
                // Utils.ToRoman. The result is passed as achievementName.
                IAchievement iachievement = MonoBehaviourSingleton<GameEnvironment>.Instance.AchievementManager.GetAchievement(achievementData.eventId);
                SetButtonBuy(TypeStateButtonBuy.NeedAchievement, achievementName: string.Format("{0} {1}", Utils.GetTextFirstUpper(Localization.CheckKey(iachievement.GetName())), Utils.ToRoman(achievementData.level)));
            }
            else {
                // isNeedUnlock is true but no unlock source was given. Only an error is logged,
                // and nothing on the button changes.
                Debug.LogErrorFormat("AddItemButtonBuy. Error: isNeedUnlock for what?");
            }
        }
        else if (isRankLock) {
            SetButtonBuy(TypeStateButtonBuy.NeedRank, rank: unlockLevel);
        }
        else if (unlockLevel == 1) {
            // moneyPrice is passed here, but the FreeCost case never reads price.
            SetButtonBuy(TypeStateButtonBuy.FreeCost, price: moneyPrice);
        }
        else if (moneyPrice >= 0) {
            SetButtonBuy(TypeStateButtonBuy.BuyCoin, price: moneyPrice);
        }
        else if (realPrice > 0) {
            SetButtonBuy(TypeStateButtonBuy.BuyDonate, price: realPrice);
        }
    }

    /// <summary>
    /// Writes only the properties each case lists; properties a case leaves out keep their earlier
    /// values. price is read by BuyCoin and BuyDonate, rank by NeedRank, dailyVisitNeed by
    /// NeedDailyVisit, and achievementName by NeedAchievement. Any type without a case changes
    /// nothing.
    /// </summary>
    public void SetButtonBuy(TypeStateButtonBuy type, int price = 0, int rank = 0, int dailyVisitNeed = 1, string achievementName = "") {
        switch (type) {
            case TypeStateButtonBuy.Set:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.WHITE_ALFA60);
                // The Set state puts its text in ConditionButtonBuy rather than TitleButtonBuy,
                // and leaves both TitleButtonBuy and ColorLock unchanged.
                ConditionButtonBuy = Localization.CheckKey("TK_SET_NAME");
                StateButtonBuy = type;
                IsMoney = false;
                IsDonate = false;
                IsNeedRank = false;
                IsUnlockCondition = false;
                IsLock = false;
                break;
            case TypeStateButtonBuy.BuyCoin:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_BUYFOR_NAME"));
                // Utils.SweetMoney formats the price for display; BuyDonate below uses the same
                // formatting.
                ConditionButtonBuy = string.Format("{0}", Utils.SweetMoney(price));
                StateButtonBuy = type;
                ColorLock = Color.white;
                //Turn ON panel bool check
                IsMoney = true;
                IsDonate = false;
                IsNeedRank = false;
                IsLock = false;
                IsUnlockCondition = false;
                break;
            case TypeStateButtonBuy.BuyDonate:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_BUYFOR_NAME"));
                ConditionButtonBuy = string.Format("{0}", Utils.SweetMoney(price));
                StateButtonBuy = type;
                ColorLock = Color.white;
                //Turn ON panel bool check
                IsMoney = false;
                IsDonate = true;
                IsNeedRank = false;
                IsLock = false;
                IsUnlockCondition = false;
                break;
            case TypeStateButtonBuy.NeedRank:
                // rank is the unlock level. Its balance entry supplies the level number, the
                // localized rank name and the exp target used for progress.
                RanksBalanceData ranks = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRanksDataFromLvl(rank);
                int allRank = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetAllRankPoints();
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0} {1}", Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper(), ranks.lvl);
                ConditionButtonBuy = string.Format("{0}", Localization.CheckKey(ranks.name));
                LockedSprite = Utils.GetRankIconByLevel(ranks.lvl);
                StateButtonBuy = type;
                ColorLock = ColorButtonBuy;
                //Turn ON panel bool check
                IsNeedRank = true;
                IsMoney = false;
                IsDonate = false;
                IsLock = true;
                IsUnlockCondition = false;
                // Float division of the player's total rank points by ranks.exp: 450 and 1500 give
                // 0.3. Points above exp give more than 1, and an exp of 0 gives infinity or NaN
                // instead of throwing. ProgressPoint shows both numbers formatted through
                // SweetMoney.
                ProgressSlider = (float)allRank / (float)ranks.exp;
                ProgressPoint = string.Format("{0}/{1}", Utils.SweetMoney(allRank), Utils.SweetMoney(ranks.exp));
                break;
            case TypeStateButtonBuy.NeedCup:
                // The cup sprite depends on both the tournament (Tiger when LockTournamentId is 0)
                // and the current league from TournamentsModel.
                TournamentId tournamentId = this.LockTournamentId == 0 ? TournamentId.Tiger : this.LockTournamentId;
                LeagueId leagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId();
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_NEEDCUP_NAME").ToUpper());
                LockedSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId, leagueId);
                StateButtonBuy = type;
                ColorLock = ColorButtonBuy;
                IsNeedRank = false;
                IsMoney = false;
                IsDonate = false;
                IsLock = true;
                // UnlockConditionText is not written in this case, so text left by an earlier
                // NeedDailyVisit call remains.
                IsUnlockCondition = true;
                break;
            case TypeStateButtonBuy.NeedDailyVisit:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                TitleButtonBuy = string.Format("{0}", Localization.CheckKey("TK_NEED_LOGIN_TITLE").ToUpper());
                // Shows the day number that AddItemButtonBuy takes from
                // unlockDailyAwardData.dayNumber, or 1 when the argument is omitted.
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
            case TypeStateButtonBuy.FreeCost:
                Debug.Log("SetButtonBuy in tutorial mode, замена покупки на взять");
                ColorButtonBuy = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                // The leading spaces are part of the title string. No cost is set, and IsMoney
                // stays false even though the button uses the coin green.
                TitleButtonBuy = string.Format("             {0}", Localization.CheckKey("TK_BUYFREE"));
                StateButtonBuy = type;
                ColorLock = Color.white;
                //Turn ON panel bool check
                IsMoney = false;
                IsDonate = false;
                IsNeedRank = false;
                IsLock = false;
                IsUnlockCondition = false;
                break;
            case TypeStateButtonBuy.NeedAchievement:
                ColorButtonBuy = Utils.ColorForObject(TypeColors.NORMAL_RED);
                // The title spans two lines: the upper-cased heading, then achievementName.
                TitleButtonBuy = string.Format("{0}\n{1}", Localization.CheckKey("TK_NEED_ACHIEVEMENT_TITLE").ToUpper(), achievementName);
                // Cleared so that a count left by an earlier NeedDailyVisit call is not carried
                // into this state.
                UnlockConditionText = string.Empty;
                LockedSprite = LobbySceneManager.Instance.spritesLobbyContainer.AchievementsIcon;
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
