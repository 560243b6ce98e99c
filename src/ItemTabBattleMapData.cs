/*
 * Holds the state of one battle map tab item as data-bindable values for a Unity view. Each public
 * property reads and writes a private Property<T> field, so an assigned value goes through that
 * Property and bound UI elements see the change. Nothing here derives one value from another. The
 * code that fills the item sets the lock, choice and visibility flags directly.
 */
using Slash.Unity.DataBind.Core.Data;

/// <summary>
/// Derives from the data-bind Context so a view can bind to its properties by name. The class keeps
/// no state outside its Property fields.
/// </summary>
public class ItemTabBattleMapData : Context
{
    /// <summary>
    /// Every backing field is readonly and created at construction. The Property objects that bound
    /// views hold stay the same for the item's lifetime, and only their values change.
    /// </summary>
    private readonly Property<int> idProperty = new Property<int>();
    private readonly Property<string> labelProperty = new Property<string>();
    private readonly Property<string> labelPlayersProperty = new Property<string>();
    private readonly Property<string> idSProperty = new Property<string>();
    private readonly Property<string> idSUnicNameProperty = new Property<string>();
    private readonly Property<string> locationProperty = new Property<string>();
    /// <summary>
    /// Stored as an int beside the separate IsLocked flag. Nothing in this class compares the two,
    /// so whoever fills the item must keep them consistent.
    /// </summary>
    private readonly Property<int> unlockLevelProperty = new Property<int>();
    private readonly Property<bool> isLockedProperty = new Property<bool>();
    private readonly Property<bool> isChooseProperty = new Property<bool>();
    private readonly Property<bool> isShowPlayersProperty = new Property<bool>();
    private readonly Property<bool> isShowLocationBonusProperty = new Property<bool>();
    private readonly Property<string> moneyBonusTextProperty = new Property<string>();
    private readonly Property<string> rankBonusTextProperty = new Property<string>();

    public int Id
    {
        get { return this.idProperty.Value; }
        set { this.idProperty.Value = value; }
    }

    public string Label
    {
        get { return this.labelProperty.Value; }
        set { this.labelProperty.Value = value; }
    }

    public string LabelPlayers
    {
        get { return this.labelPlayersProperty.Value; }
        set { this.labelPlayersProperty.Value = value; }
    }

    public string IdS
    {
        get { return this.idSProperty.Value; }
        set { this.idSProperty.Value = value; }
    }

    public string IdSUnicName
    {
        get { return this.idSUnicNameProperty.Value; }
        set { this.idSUnicNameProperty.Value = value; }
    }

    public string Location
    {
        get { return this.locationProperty.Value; }
        set { this.locationProperty.Value = value; }
    }

    public int UnlockLevel
    {
        get { return this.unlockLevelProperty.Value; }
        set { this.unlockLevelProperty.Value = value; }
    }

    public bool IsLocked
    {
        get { return this.isLockedProperty.Value; }
        set { this.isLockedProperty.Value = value; }
    }

    public bool IsChoose
    {
        get { return this.isChooseProperty.Value; }
        set { this.isChooseProperty.Value = value; }
    }

    public bool IsShowPlayers
    {
        get { return this.isShowPlayersProperty.Value; }
        set { this.isShowPlayersProperty.Value = value; }
    }

    public bool IsShowLocationBonus
    {
        get { return this.isShowLocationBonusProperty.Value; }
        set { this.isShowLocationBonusProperty.Value = value; }
    }

    public string MoneyBonusText
    {
        get { return this.moneyBonusTextProperty.Value; }
        set { this.moneyBonusTextProperty.Value = value; }
    }

    public string RankBonusText
    {
        get { return this.rankBonusTextProperty.Value; }
        set { this.rankBonusTextProperty.Value = value; }
    }

    public void ButtonChoose()
    {
        
    }
}
