/*
 * Holds the data behind a battle-result screen as a Data Bind context. Every public property reads
 * and writes the Value of one private Property<T> field, so UI bound to the context shows whatever
 * a caller assigns. Three Collection fields hold list rows for statistic points, statistics and
 * counted resources. They are exposed as fixed references, so callers add and clear rows in place.
 * Reset clears the statistic-points rows and the combat counters, and AddItemStatisticPointsTable
 * appends one row, making the row taller when it is flagged as the last. The class computes
 * nothing itself: rank points, bonuses and similar values arrive from callers already formatted as
 * strings.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using Context = Slash.Unity.DataBind.Core.Data.Context;


/// <summary>
/// Derives from Data Bind's Context, whose binding components look up each value by its property
/// name. Each value below follows one pattern: a readonly Property&lt;T&gt; field named like the
/// public property, with a lowercase first letter and a Property suffix, plus a getter and setter
/// that pass straight through to it. When renaming one, rename the other as well, because the
/// library finds the field through that naming convention.
/// </summary>
public class BattleResultContext : Context
{
    /// <summary>
    /// The fields are readonly, so the Property objects that bindings subscribe to are never
    /// swapped out; only their Value changes. Until set, each holds its type's default: false, 0,
    /// Vector3.zero, a fully transparent black Color, or null for strings and sprites.
    /// </summary>
    private readonly Property<bool> isWinProperty = new Property<bool>();
    private readonly Property<Sprite> backgroundLevelSpriteProperty = new Property<Sprite>();
    private readonly Property<Color> backgroundColorProperty = new Property<Color>();

    private readonly Property<string> realProperty = new Property<string>();
    private readonly Property<string> energyProperty = new Property<string>();

    /// <summary>
    /// Slider values are plain floats. Nothing in this class clamps them, so the caller must supply
    /// values already in the range the bound slider expects.
    /// </summary>
    private readonly Property<float> currentRangSliderProperty = new Property<float>();
    private readonly Property<float> gotRangSliderProperty = new Property<float>();
    private readonly Property<string> currentRangProperty = new Property<string>();
    private readonly Property<Sprite> currentRankIconProperty = new Property<Sprite>();
    /// <summary>
    /// Scale values start at Vector3.zero. An element whose scale is bound here therefore has zero
    /// size until a caller assigns something such as Vector3.one.
    /// </summary>
    private readonly Property<Vector3> currentRankIconScaleProperty = new Property<Vector3>();

    private readonly Property<string> nextRangProperty = new Property<string>();
    private readonly Property<Sprite> nextRankIconProperty = new Property<Sprite>();
    private readonly Property<Vector3> nextRankIconScaleProperty= new Property<Vector3>();

    /// <summary>
    /// Rank points travel as strings, not numbers, so any formatting, such as digit grouping or a
    /// plus sign, must be done before assignment.
    /// </summary>
    private readonly Property<string> currentRankPointsProperty = new Property<string>();
    private readonly Property<string> nextRankPointsProperty = new Property<string>();

    private readonly Property<string> locationNameProperty = new Property<string>();
    private readonly Property<string> titleWinTextProperty = new Property<string>();

    private readonly Property<string> currentRankNameProperty = new Property<string>();
    private readonly Property<string> nextRankNameProperty = new Property<string>();

    /// <summary>
    /// Each IsShow flag starts false and only changes when a caller sets it. No flag in this class
    /// is derived from another, so showing a section and filling in its text are separate steps.
    /// </summary>
    private readonly Property<bool> isShowMyPlaceProperty = new Property<bool>();
    private readonly Property<string> myPlaceTextProperty = new Property<string>();

    private readonly Property<string> battleRaitingTitleProperty = new Property<string>();
    private readonly Property<string> battleRaitingValueProperty = new Property<string>();

    /// <summary>
    /// IsShowEnergy and IsShowGold are independent of the Energy and Real strings. Setting a string
    /// does not raise its flag, and clearing a flag leaves the last string in place.
    /// </summary>
    private readonly Property<bool> isShowRatingStampProperty = new Property<bool>();
    private readonly Property<bool> isShowEnergyProperty = new Property<bool>();
    private readonly Property<bool> isShowGoldProperty = new Property<bool>();

    private readonly Property<bool> isShowMedalsProperty = new Property<bool>();

    private readonly Property<bool> isShowUnlockItemProperty = new Property<bool>();
    private readonly Property<bool> isShowMasteringSliderProperty = new Property<bool>();

    private readonly Property<string> nextUnlockTextProperty = new Property<string>();
    private readonly Property<string> nextUnlockPointsTextProperty = new Property<string>();

    /// <summary>
    /// Alpha and scale are kept as separate properties so a caller can step each one on its own.
    /// For example, it can fade NextUnlockPanelAlpha from 0 to 1 while growing NextUnlockPanelScale
    /// from Vector3.zero to Vector3.one. Nothing here ties the two together or checks that they
    /// match.
    /// </summary>
    private readonly Property<float> nextUnlockPanelAlphaProperty = new Property<float>();
    private readonly Property<Vector3> nextUnlockPanelScaleProperty = new Property<Vector3>();

    /// <summary>
    /// The mastering slider value and its owned and max labels are set separately. Keeping the
    /// slider consistent with the two strings is up to the caller.
    /// </summary>
    private readonly Property<float> masteringPointsSliderProperty = new Property<float>();
    private readonly Property<string> masteringOwnedPointsProperty = new Property<string>();
    private readonly Property<string> masteringMaxPointsProperty = new Property<string>();

    /// <summary>
    /// These alpha and scale values drive the place title and the rating stamp independently of
    /// IsShowMyPlace and IsShowRatingStamp. A flag can be true while its alpha is still 0.
    /// </summary>
    private readonly Property<float> myPlaceTitleAlphaProperty = new Property<float>();
    private readonly Property<float> ratingStampAlphaProperty = new Property<float>();
    private readonly Property<Vector3> ratingStampScaleProperty = new Property<Vector3>();

    /// <summary>
    /// The counting-resource panel's layout is entirely set from outside: icon sprite, position and
    /// size, value text, font size and value position. CountResourceValueFontSize is an int and
    /// starts at 0, so the caller must assign a size before the value text is readable.
    /// </summary>
    private readonly Property<float> countResourcePanelBackgroundAlphaProperty = new Property<float>();
    private readonly Property<Vector3> countResourcePanelScaleProperty = new Property<Vector3>();
    private readonly Property<Sprite> countResourceIconProperty = new Property<Sprite>();
    private readonly Property<Vector3> countResourceIconPositionProperty = new Property<Vector3>();
    private readonly Property<Vector2> countResourceIconSizeProperty = new Property<Vector2>();
    private readonly Property<string> countResourceValueProperty = new Property<string>();
    private readonly Property<int> countResourceValueFontSizeProperty = new Property<int>();
    private readonly Property<Vector3> countResourceValuePositionProperty = new Property<Vector3>();

    /// <summary>
    /// Energy and gold panels each get their own scale and alpha. This lets them be animated one
    /// after the other rather than together.
    /// </summary>
    private readonly Property<Vector3> energyPanelScaleProperty = new Property<Vector3>();
    private readonly Property<float> energyPanelAlphaProperty = new Property<float>();
    private readonly Property<Vector3> goldPanelScaleProperty = new Property<Vector3>();
    private readonly Property<float> goldPanelAlphaProperty = new Property<float>();

    /// <summary>
    /// The animated star has its position, scale, sprite and alpha exposed separately, so a caller
    /// moves it by assigning AnimatedStarPosition step by step. The sprite starts null.
    /// </summary>
    private readonly Property<Vector3> animatedStarScaleProperty = new Property<Vector3>();
    private readonly Property<Vector3> animatedStarPositionProperty = new Property<Vector3>();
    private readonly Property<Sprite> animatedStarIconProperty = new Property<Sprite>();
    private readonly Property<float> animatedStarAlphaProperty = new Property<float>();

    /// <summary>
    /// IsVip and IsShowVip are separate flags with no link in this class. Setting one leaves the
    /// other unchanged, so showing the VIP panel does not depend on IsVip here. The panel's
    /// position, size and text color are likewise caller-driven.
    /// </summary>
    private readonly Property<string> moneyVipBonusTextProperty = new Property<string>();
    private readonly Property<string> rankVipBonusTextProperty = new Property<string>();
    private readonly Property<bool> isVipProperty = new Property<bool>();
    private readonly Property<bool> isShowVipProperty = new Property<bool>();
    private readonly Property<Vector3> vipPanelPositionProperty = new Property<Vector3>();
    private readonly Property<Vector2> vipPanelSizeProperty = new Property<Vector2>();
    private readonly Property<Color> vipBonusTextColorProperty = new Property<Color>();

    /// <summary>
    /// The first-place bonus panel pairs a visibility flag with a separate alpha. Both must be set
    /// for a bound panel to be both active and visible. Its money and rank texts are plain strings.
    /// </summary>
    private readonly Property<float> panelBonusFirstPlaceAlphaProperty = new Property<float>();
    private readonly Property<bool> isShowBonusFirstPlaceProperty = new Property<bool>();
    private readonly Property<string> moneyBonusFirstPlaceTextProperty = new Property<string>();
    private readonly Property<string> rankBonusFirstPlaceTextProperty = new Property<string>();

    /// <summary>
    /// The daily-win bonus has an alpha but no IsShow flag in this class, so its visibility rests
    /// on DailyWinBonusAlpha alone, together with whatever the caller writes into its texts.
    /// </summary>
    private readonly Property<float> dailyWinBonusAlphaProperty = new Property<float>();
    private readonly Property<string> textDailyWinBonusProperty = new Property<string>();
    private readonly Property<string> rankBonusDailyWinTextProperty = new Property<string>();
    private readonly Property<string> moneyBonusDailyWinTextProperty = new Property<string>();


    /// <summary>
    /// The combat counters are ints, except CountAccur, which is a string. Reset returns the ints
    /// to 0 and sets CountAccur to string.Empty, whereas before the first Reset it is null.
    /// </summary>
    private readonly Property<int> countKillsProperty = new Property<int>();
    private readonly Property<int> countHeadShotProperty = new Property<int>();
    private readonly Property<int> countSeriesProperty = new Property<int>();
    private readonly Property<int> countDeathProperty = new Property<int>();
    private readonly Property<string> countAccurProperty = new Property<string>();
    /// <summary>
    /// IsShowButtonVip is a separate flag from IsShowVip and IsVip. Changing either of those does
    /// not change it.
    /// </summary>
    private readonly Property<bool> isShowButtonVipProperty = new Property<bool>();

    private readonly Property<bool> isProgressUnlockProperty = new Property<bool>();


    /// <summary>
    /// Every accessor below reads or writes only its own field's Value. None validates, converts or
    /// clamps input, so a null string or sprite is stored exactly as given.
    /// </summary>
    public bool IsWin { get { return this.isWinProperty.Value; } set { this.isWinProperty.Value = value; } }
    public Sprite BackgroundLevelSprite { get { return this.backgroundLevelSpriteProperty.Value; } set { this.backgroundLevelSpriteProperty.Value = value; } }
    public Color BackgroundColor { get { return this.backgroundColorProperty.Value;  } set { this.backgroundColorProperty.Value = value; } }
    public string Real { get { return this.realProperty.Value; } set { this.realProperty.Value = value; } }
    public string Energy { get { return this.energyProperty.Value; } set { this.energyProperty.Value = value; } }

    public float CurrentRangSlider { get { return this.currentRangSliderProperty.Value; } set { this.currentRangSliderProperty.Value = value; } }
    public float GotRangSlider { get { return this.gotRangSliderProperty.Value; } set { this.gotRangSliderProperty.Value = value; } }
    public string CurrentRang { get { return this.currentRangProperty.Value; } set { this.currentRangProperty.Value = value; } }
    public Sprite CurrentRankIcon { get { return this.currentRankIconProperty.Value; } set { this.currentRankIconProperty.Value = value; } }
    public Vector3 CurrentRankIconScale { get { return this.currentRankIconScaleProperty.Value; } set { this.currentRankIconScaleProperty.Value = value; } }

    public string NextRang { get { return this.nextRangProperty.Value; } set { this.nextRangProperty.Value = value; } }
    public Sprite NextRankIcon { get { return this.nextRankIconProperty.Value; } set { this.nextRankIconProperty.Value = value; } }
    public Vector3 NextRankIconScale { get { return this.nextRankIconScaleProperty.Value; } set { this.nextRankIconScaleProperty.Value = value; } }

    public string  CurrentRankPoints { get { return this.currentRankPointsProperty.Value; } set { this.currentRankPointsProperty.Value = value; } }
    public string NextRankPoints { get { return this.nextRankPointsProperty.Value; } set { this.nextRankPointsProperty.Value = value; } }

    public string LocationName { get { return this.locationNameProperty.Value; } set { this.locationNameProperty.Value = value; } }
    public string TitleWinText { get { return this.titleWinTextProperty.Value; } set { this.titleWinTextProperty.Value = value; } }

    public string CurrentRankName { get { return this.currentRankNameProperty.Value; } set { this.currentRankNameProperty.Value = value; } }
    public string NextRankName { get { return this.nextRankNameProperty.Value; } set { this.nextRankNameProperty.Value = value; } }

    public bool IsShowMyPlace { get { return this.isShowMyPlaceProperty.Value; } set { this.isShowMyPlaceProperty.Value = value; } }
    public string MyPlaceText { get { return this.myPlaceTextProperty.Value; } set { this.myPlaceTextProperty.Value = value; } }

    public string BattleRaitingTitle { get { return this.battleRaitingTitleProperty.Value; } set { this.battleRaitingTitleProperty.Value = value; } }
    public string BattleRaitingValue { get { return this.battleRaitingValueProperty.Value; } set { this.battleRaitingValueProperty.Value = value; } }

    public bool IsShowRatingStamp { get { return this.isShowRatingStampProperty.Value; } set { this.isShowRatingStampProperty.Value = value; } }
    public bool IsShowEnergy { get { return this.isShowEnergyProperty.Value; } set { this.isShowEnergyProperty.Value = value; } }
    public bool IsShowGold { get { return this.isShowGoldProperty.Value; } set { this.isShowGoldProperty.Value = value; } }
    public bool IsShowMedals { get { return this.isShowMedalsProperty.Value; } set { this.isShowMedalsProperty.Value = value; } }

    public bool IsShowUnlockItem { get { return this.isShowUnlockItemProperty.Value; } set { this.isShowUnlockItemProperty.Value = value; } }
    public bool IsShowMasteringSlider { get { return this.isShowMasteringSliderProperty.Value; } set { this.isShowMasteringSliderProperty.Value = value; } }

    public string NextUnlockText { get { return this.nextUnlockTextProperty.Value; } set { this.nextUnlockTextProperty.Value = value; } }
    public string NextUnlockPointsText { get { return this.nextUnlockPointsTextProperty.Value; } set { this.nextUnlockPointsTextProperty.Value = value; } }
    public float NextUnlockPanelAlpha { get { return this.nextUnlockPanelAlphaProperty.Value; } set { this.nextUnlockPanelAlphaProperty.Value = value; } }
    public Vector3 NextUnlockPanelScale { get { return this.nextUnlockPanelScaleProperty.Value; } set { this.nextUnlockPanelScaleProperty.Value = value; } }

    public float MasteringPointsSlider { get { return this.masteringPointsSliderProperty.Value; } set { this.masteringPointsSliderProperty.Value = value; } }
    public string MasteringOwnedPoints { get { return this.masteringOwnedPointsProperty.Value; } set { this.masteringOwnedPointsProperty.Value = value; } }
    public string MasteringMaxPoints { get { return this.masteringMaxPointsProperty.Value; } set { this.masteringMaxPointsProperty.Value = value; } }

    public float MyPlaceTitleAlpha { get { return this.myPlaceTitleAlphaProperty.Value; } set { this.myPlaceTitleAlphaProperty.Value = value; } }
    public float RatingStampAlpha { get { return this.ratingStampAlphaProperty.Value; } set { this.ratingStampAlphaProperty.Value = value; } }
    public Vector3 RatingStampScale { get { return this.ratingStampScaleProperty.Value; } set { this.ratingStampScaleProperty.Value = value; } }

    /// <summary>
    /// A Vector2 size and a Vector3 position are mixed here. CountResourceIconPosition keeps a z
    /// component, while CountResourceIconSize has only width and height.
    /// </summary>
    public float CountResourcePanelBackgroundAlpha { get { return this.countResourcePanelBackgroundAlphaProperty.Value; } set { this.countResourcePanelBackgroundAlphaProperty.Value = value; } }
    public Vector3 CountResourcePanelScale { get { return this.countResourcePanelScaleProperty.Value; } set { this.countResourcePanelScaleProperty.Value = value; } }
    public Sprite CountResourceIcon { get { return this.countResourceIconProperty.Value; } set { this.countResourceIconProperty.Value = value; } }
    public Vector3 CountResourceIconPosition { get { return this.countResourceIconPositionProperty.Value; } set { this.countResourceIconPositionProperty.Value = value; } }
    public Vector2 CountResourceIconSize { get { return this.countResourceIconSizeProperty.Value; } set { this.countResourceIconSizeProperty.Value = value; } }
    public string CountResourceValue { get { return this.countResourceValueProperty.Value; } set { this.countResourceValueProperty.Value = value; } }
    public int CountResourceValueFontSize { get { return this.countResourceValueFontSizeProperty.Value; } set { this.countResourceValueFontSizeProperty.Value = value; } }
    public Vector3 CountResourceValuePosition { get { return this.countResourceValuePositionProperty.Value; } set { this.countResourceValuePositionProperty.Value = value; } }

    public Vector3 EnergyPanelScale { get { return this.energyPanelScaleProperty.Value; } set { this.energyPanelScaleProperty.Value = value; } }
    public float EnergyPanelAlpha { get { return this.energyPanelAlphaProperty.Value; } set { this.energyPanelAlphaProperty.Value = value; } }
    public Vector3 GoldPanelScale { get { return this.goldPanelScaleProperty.Value; } set { this.goldPanelScaleProperty.Value = value; } }
    public float GoldPanelAlpha { get { return this.goldPanelAlphaProperty.Value; } set { this.goldPanelAlphaProperty.Value = value; } }

    public Vector3 AnimatedStarScale { get { return this.animatedStarScaleProperty.Value; } set { this.animatedStarScaleProperty.Value = value; } }
    public Vector3 AnimatedStarPosition { get { return this.animatedStarPositionProperty.Value; } set { this.animatedStarPositionProperty.Value = value; } }
    public Sprite AnimatedStarIcon { get { return this.animatedStarIconProperty.Value; } set { this.animatedStarIconProperty.Value = value; } }
    public float AnimatedStarAlpha { get { return this.animatedStarAlphaProperty.Value; } set { this.animatedStarAlphaProperty.Value = value; } }

    public string MoneyVipBonusText { get { return this.moneyVipBonusTextProperty.Value; } set { this.moneyVipBonusTextProperty.Value = value; } }
    public string RankVipBonusText { get { return this.rankVipBonusTextProperty.Value; } set { this.rankVipBonusTextProperty.Value = value; } }
    public bool IsVip { get { return this.isVipProperty.Value; } set { this.isVipProperty.Value = value; } }
    public bool IsShowVip { get { return this.isShowVipProperty.Value; } set { this.isShowVipProperty.Value = value; } }
    /// <summary>
    /// VipPanelPosition is a Vector3 and VipPanelSize a Vector2, matching how a position and a
    /// width-and-height pair are stored. Their values are used exactly as assigned.
    /// </summary>
    public Vector3 VipPanelPosition { get { return this.vipPanelPositionProperty.Value; } set { this.vipPanelPositionProperty.Value = value; } }
    public Vector2 VipPanelSize { get { return this.vipPanelSizeProperty.Value; } set { this.vipPanelSizeProperty.Value = value; } }
    public Color VipBonusTextColor { get { return this.vipBonusTextColorProperty.Value; } set { this.vipBonusTextColorProperty.Value = value; } }

    public float PanelBonusFirstPlaceAlpha { get { return this.panelBonusFirstPlaceAlphaProperty.Value; } set { this.panelBonusFirstPlaceAlphaProperty.Value = value; } }
    public bool IsShowBonusFirstPlace { get { return this.isShowBonusFirstPlaceProperty.Value; }  set { this.isShowBonusFirstPlaceProperty.Value = value; } }
    public string MoneyBonusFirstPlaceText { get { return this.moneyBonusFirstPlaceTextProperty.Value; } set { this.moneyBonusFirstPlaceTextProperty.Value = value; } }
    public string RankBonusFirstPlaceText { get { return this.rankBonusFirstPlaceTextProperty.Value; } set { this.rankBonusFirstPlaceTextProperty.Value = value; } }

    public float DailyWinBonusAlpha { get { return this.dailyWinBonusAlphaProperty.Value; } set { this.dailyWinBonusAlphaProperty.Value = value; } }
    public string TextDailyWinBonus { get { return this.textDailyWinBonusProperty.Value; } set { this.textDailyWinBonusProperty.Value = value; } }
    public string RankBonusDailyWinText { get { return this.rankBonusDailyWinTextProperty.Value; } set { this.rankBonusDailyWinTextProperty.Value = value; } }
    public string MoneyBonusDailyWinText { get { return this.moneyBonusDailyWinTextProperty.Value; } set { this.moneyBonusDailyWinTextProperty.Value = value; } }

    public int CountKills { get { return this.countKillsProperty.Value; } set { this.countKillsProperty.Value = value; } }
    public int CountHeadShot { get { return this.countHeadShotProperty.Value; } set { this.countHeadShotProperty.Value = value; } }
    public int CountSeries { get { return this.countSeriesProperty.Value; } set { this.countSeriesProperty.Value = value; } }
    public int CountDeath { get { return this.countDeathProperty.Value; } set { this.countDeathProperty.Value = value; } }
    public string CountAccur { get { return this.countAccurProperty.Value; } set { this.countAccurProperty.Value = value; } }
    public bool IsShowButtonVip { get { return this.isShowButtonVipProperty.Value; } set { this.isShowButtonVipProperty.Value = value; } }

    public bool IsProgressUnlock { get { return this.isProgressUnlockProperty.Value; } set { this.isProgressUnlockProperty.Value = value; } }
    

    /// <summary>
    /// Each row collection is created once with the context and never replaced. Callers always get
    /// the same instance and mutate it, so anything bound to a collection keeps seeing the current
    /// rows.
    /// </summary>
    private readonly Collection<NoSpecialContextTextData> itemsStatisticPoints = new Collection<NoSpecialContextTextData>();
    private readonly Collection<ItemBattleResultStatisticData> itemsStatistic = new Collection<ItemBattleResultStatisticData>();
    private readonly Collection<ItemBattleResultCountingResource> itemsCountingResources = new Collection<ItemBattleResultCountingResource>();


    /// <summary>
    /// These are getter-only, so a caller cannot replace a collection. It can only add rows to it,
    /// remove them or clear it.
    /// </summary>
    public Collection<NoSpecialContextTextData> ItemsStatisticPoints { get { return this.itemsStatisticPoints; } }
    public Collection<ItemBattleResultStatisticData> ItemsStatistic { get { return this.itemsStatistic; } }
    public Collection<ItemBattleResultCountingResource> ItemsCountingResources { get { return this.itemsCountingResources; } }


    /// <summary>
    /// Prepares the context for a new result by emptying the statistic-points rows and zeroing the
    /// combat counters. Every other property, including the other two collections, keeps its last
    /// value, so a caller reusing the context must overwrite those itself.
    /// </summary>
    public void Reset()
    {
        // Only this collection is cleared here. ItemsStatistic and ItemsCountingResources keep
        // their rows across a Reset, so without clearing them separately, repeated results would
        // keep adding rows to them.
        this.ItemsStatisticPoints.Clear();
        
        this.CountDeath = 0;
        this.CountHeadShot = 0;
        // CountAccur is reset to string.Empty rather than null. After a Reset it is therefore
        // always a non-null string, even though it starts out null.
        this.CountAccur = string.Empty;
        this.CountKills = 0;
        this.CountSeries = 0;
    }


    /// <summary>
    /// Appends one row to ItemsStatisticPoints and passes a callback along with it. Because rows
    /// are only ever added, calling this twice with the same title produces two rows, and order
    /// follows call order. isLast should be true only for the final row of a table; only that row
    /// gets the extra height.
    /// </summary>
    public void AddItemStatisticPointsTable(string title, float money, float points,
        Color colorText, Color colorAdd, Color colorTitle, bool isLast)
    {
        // The money argument goes into IntValueText and points into AddValueText. colorText
        // becomes the row's Color, colorAdd its ColorAdd, and colorTitle its ColorAddTitle.
        // Swapping the two floats or two of the colors at a call site would display them in each
        // other's slots without any error.
        this.ItemsStatisticPoints.Add(new NoSpecialContextTextData
        {
            Title = title,
            IntValueText = money,
            AddValueText = points,
            Color = colorText,
            ColorAdd = colorAdd,
            ColorAddTitle = colorTitle
        },
            itemObject =>
            {
                // isLast is captured by the closure when the method is called, so each row keeps
                // its own flag. Rows added with false keep whatever size their object already has.
                if (isLast)
                {
                    // If the object has no RectTransform, GetComponent returns nothing usable, and
                    // the next line throws instead of resizing the row.
                    var rectTransform = itemObject.GetComponent<RectTransform>();
                    // Vector2.up * 7 is (0, 7), so only the height grows. For example, a sizeDelta
                    // of (300, 40) becomes (300, 47). The addition is relative to the current
                    // size, so running the callback twice on the same object would add 14 in
                    // total.
                    rectTransform.sizeDelta += Vector2.up * 7;
                }
            });
    }
}
