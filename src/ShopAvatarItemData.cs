/*
 * Describes one avatar in the shop as bindable display values plus state flags, and turns a click
 * into either a purchase or an equip request. BuyAvatar reads three flags. An active or locked
 * avatar does nothing, one that is neither active nor available is bought through the shop by ID,
 * and an available one is set as the player's avatar. The remaining properties carry only what the
 * view shows, such as price, colors and unlock condition.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ShopAvatarItemData : Context
{
    private readonly Property<string> idProperty = new Property<string>();
    private readonly Property<Sprite> imageAvatarProperty = new Property<Sprite>();
    private readonly Property<Color> colorAvatarProperty = new Property<Color>();

    private readonly Property<Color> colorPriceBackgroundProperty = new Property<Color>();
    private readonly Property<Sprite> imagePriceIconProperty = new Property<Sprite>();
    private readonly Property<string> textPriceProperty = new Property<string>();


    /// <summary>
    /// BuyAvatar checks this flag before availability, so a locked avatar is neither bought nor
    /// equipped, whatever its other flags say.
    /// </summary>
    private readonly Property<bool> isLockedAvatarProperty = new Property<bool>();

    private readonly Property<bool> isShowUnlockConditionIconProperty = new Property<bool>();
    private readonly Property<string> unlockConditionTextProperty = new Property<string>();
    private readonly Property<Sprite> imageUnlockConditionIconProperty = new Property<Sprite>();

    /// <summary>
    /// Of the three flags BuyAvatar reads, IsActiveAvatar is checked first and wins: when true, the
    /// click ends immediately.
    /// </summary>
    private readonly Property<bool> isActiveAvatarProperty = new Property<bool>();
    private readonly Property<bool> isAvailableAvatarProperty = new Property<bool>();
    private readonly Property<bool> isAvatarButtonActiveProperty = new Property<bool>();

    public string ID
    {
        get { return this.idProperty.Value; }
        set { this.idProperty.Value = value; }
    }

    public Sprite ImageAvatar
    {
        get { return this.imageAvatarProperty.Value; }
        set { this.imageAvatarProperty.Value = value; }
    }

    public Color ColorAvatar
    {
        get { return this.colorAvatarProperty.Value; }
        set { this.colorAvatarProperty.Value = value; }
    }

    public Color ColorPriceBackground
    {
        get { return this.colorPriceBackgroundProperty.Value; }
        set { this.colorPriceBackgroundProperty.Value = value; }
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

    public bool IsLockedAvatar
    {
        get { return this.isLockedAvatarProperty.Value; }
        set { this.isLockedAvatarProperty.Value = value; }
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

    public Sprite ImageUnlockConditionIcon
    {
        get { return this.imageUnlockConditionIconProperty.Value; }
        set { this.imageUnlockConditionIconProperty.Value = value; }
    }

    public bool IsActiveAvatar
    {
        get { return this.isActiveAvatarProperty.Value; }
        set { this.isActiveAvatarProperty.Value = value; }
    }

    public bool IsAvailableAvatar
    {
        get { return this.isAvailableAvatarProperty.Value; }
        set { this.isAvailableAvatarProperty.Value = value; }
    }

    public bool IsAvatarButtonActive
    {
        get { return this.isAvatarButtonActiveProperty.Value; }
        set { this.isAvatarButtonActiveProperty.Value = value; }
    }

    public void BuyAvatar()
    {
        // An avatar already in use is left alone, so clicking it neither buys nor re-sets it.
        if (IsActiveAvatar)
        {
            return;
        }

        if (!IsLockedAvatar)
        {

            // IsActiveAvatar is already false here, so IsAvailableAvatar alone decides this
            // branch: false buys, true equips.
            if (!IsActiveAvatar && !IsAvailableAvatar)
            {
                // Only ID is passed to the shop, so the displayed TextPrice and ImagePriceIcon
                // play no part in the call.
                MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.BuyAvatar(ID);
            }
            else if (IsAvailableAvatar)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.SetAvatar(ID);
            }
        }
    }
}
