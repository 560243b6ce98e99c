/*
 * Backs one emblem cell in a shop list with bindable values for its image, colors, price, lock and
 * unlock-condition display, and button state. It also turns a click into a lobby action. Each
 * public property reads and writes its own Property field, so calling a setter is what pushes a
 * new value to bound views. BuyEmblem checks the flags in a fixed order and then does nothing,
 * asks the squad lobby model to buy the emblem, or asks it to set the emblem. The flags must be
 * filled before the button is used, since the method reads them as they stand.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ShopEmblemItemData : Context
{
    /// <summary>
    /// ID is the key passed to both squad lobby calls in BuyEmblem, so it has to be set for a click
    /// to act on the right emblem.
    /// </summary>
    private readonly Property<string> idProperty = new Property<string>();
    private readonly Property<Sprite> imageEmblemProperty = new Property<Sprite>();
    private readonly Property<Color> colorEmblemProperty = new Property<Color>();
    private readonly Property<Color> colorPriceBackgroundProperty = new Property<Color>();
    private readonly Property<Color> colorAvailableBackgroundProperty = new Property<Color>();
    private readonly Property<Sprite> imagePriceIconProperty = new Property<Sprite>();
    private readonly Property<string> textPriceProperty = new Property<string>();
    private readonly Property<bool> isLockedEmblemProperty = new Property<bool>();
    private readonly Property<Sprite> imageUnlockConditionIconProperty = new Property<Sprite>();
    private readonly Property<bool> isShowUnlockConditionIconProperty = new Property<bool>();
    private readonly Property<string> unlockConditionTextProperty = new Property<string>();
    private readonly Property<bool> isActiveEmblemProperty = new Property<bool>();
    private readonly Property<bool> isAvailableEmblemProperty = new Property<bool>();
    private readonly Property<bool> isEmblemButtonActiveProperty = new Property<bool>();

    public string ID
    {
        get { return this.idProperty.Value; }
        set { this.idProperty.Value = value; }
    }

    public Sprite ImageEmblem
    {
        get { return this.imageEmblemProperty.Value; }
        set { this.imageEmblemProperty.Value = value; }
    }

    public Color ColorEmblem
    {
        get { return this.colorEmblemProperty.Value; }
        set { this.colorEmblemProperty.Value = value; }
    }

    public Color ColorPriceBackground
    {
        get { return this.colorPriceBackgroundProperty.Value; }
        set { this.colorPriceBackgroundProperty.Value = value; }
    }

    public Color ColorAvailableBackground
    {
        get { return this.colorAvailableBackgroundProperty.Value; }
        set { this.colorAvailableBackgroundProperty.Value = value; }
    }

    public Sprite ImagePriceIcon
    {
        get { return this.imagePriceIconProperty.Value; }
        set { this.imagePriceIconProperty.Value = value; }
    }

    public string TextPrice
    {
        get { return this.textPriceProperty.Value; }
        set { this.textPriceProperty.Value = value; }
    }

    public bool IsLockedEmblem
    {
        get { return this.isLockedEmblemProperty.Value; }
        set { this.isLockedEmblemProperty.Value = value; }
    }

    public Sprite ImageUnlockConditionIcon
    {
        get { return this.imageUnlockConditionIconProperty.Value; }
        set { this.imageUnlockConditionIconProperty.Value = value; }
    }

    public bool IsShowUnlockConditionIcon
    {
        get { return this.isShowUnlockConditionIconProperty.Value; }
        set { this.isShowUnlockConditionIconProperty.Value = value; }
    }

    public string UnlockConditionText
    {
        get { return this.unlockConditionTextProperty.Value; }
        set { this.unlockConditionTextProperty.Value = value; }
    }

    public bool IsActiveEmblem
    {
        get { return this.isActiveEmblemProperty.Value; }
        set { this.isActiveEmblemProperty.Value = value; }
    }

    public bool IsAvailableEmblem
    {
        get { return this.isAvailableEmblemProperty.Value; }
        set { this.isAvailableEmblemProperty.Value = value; }
    }

    public bool IsEmblemButtonActive
    {
        get { return this.isEmblemButtonActiveProperty.Value; }
        set { this.isEmblemButtonActiveProperty.Value = value; }
    }

    public void BuyEmblem()
    {
        // Logs the three flags and the id before any check, so every click shows up in the log,
        // even one that is then ignored.
        Debug.LogFormat("BuyEmblem.  IsActive: {0}. isLocked: {1}. isAvailable: {2}. id: {3}", IsActiveEmblem, IsLockedEmblem ,IsAvailableEmblem, ID);
        // An emblem already in use needs no action. This check runs first, so an active emblem is
        // ignored even if it is also marked locked.
        if(IsActiveEmblem)
        {
            return;
        }

        if(IsLockedEmblem)
        {
            return;
        }

        // Reached only when the emblem is neither active nor locked, so the first half always
        // holds here and the test turns on availability. For example, active false, locked false
        // and available false gives a purchase call and no SetEmblem.
        if(!IsActiveEmblem && !IsAvailableEmblem)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.BuyIconSquad(ID, false);
            return;
        }

        // Reached only with IsAvailableEmblem true, so an unlocked, inactive, available emblem is
        // made the current one.
        if(IsAvailableEmblem)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.SetEmblem(ID);
        }
    }
}
