/*
 * Backs one offer tile in the in-game shop with bindable values for its image, prices, discount,
 * currency flags and offer texts. It also has handlers that fill in the currency look and start a
 * purchase. The three Show methods pick the tile image from the lobby sprite container by this
 * offer's ID and a currency icon type. Each turns on exactly one of the three icon flags and gives
 * the price and old price one shared color. BuyValute looks up the offer in static inapp data by
 * the same ID and hands the found pack to the lobby scene manager, so ID has to be set before any
 * of these handlers run.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ShopItemData : Context
{
    private readonly Property<Sprite> imageItemProperty = new Property<Sprite>(); //Изображение предмета товара
    private readonly Property<Color> colorPriceItemProperty = new Property<Color>(); //Цвет цены товара
    private readonly Property<Color> colorOldPriceItemProperty = new Property<Color>(); //Цвет старой цены товара
    private readonly Property<string> storePriceProperty = new Property<string>(); //Текущая цена (из магазина)
    private readonly Property<Sprite> storePriceIconProperty = new Property<Sprite>();
    private readonly Property<string> lnameProperty = new Property<string>(); //Текст
    private readonly Property<string> salePercentProperty = new Property<string>(); //Процент скидки
    private readonly Property<string> oldPriceProperty = new Property<string>(); //Старая цена
    private readonly Property<bool> iconMoneyProperty = new Property<bool>(); //Если Иконка = монеты
    private readonly Property<bool> iconRealProperty = new Property<bool>(); //= Реали
    private readonly Property<bool> iconTicketsProperty = new Property<bool>(); //= Жетоны
    private readonly Property<string> titleButtonProperty = new Property<string>(); //Текст, если кликнуть на кнопку и не влезает на экран
    private readonly Property<string> moneyInfoProperty = new Property<string>(); //Кол-во денег

    private readonly Property<int> saleIntProperty = new Property<int>(); //Процент скидки
    private readonly Property<string> saleValueProperty = new Property<string>(); //Выгода в %
    private readonly Property<int> countIntValuteProperty = new Property<int>(); //Кол-во реал/жетонов
    private readonly Property<string> countValuteProperty = new Property<string>(); //Инфо - Щедрое предложение
    private readonly Property<bool> popularIndicatorProperty = new Property<bool>(); //Индикатор - Популярный
    /// <summary>
    /// TypeValute holds a SubTabType, the same enum SubMenuContextData uses for its tab type.
    /// </summary>
    private readonly Property<SubTabType> typeValuteProperty = new Property<SubTabType>(); //Тип - валюта или ? для магазина

    /// <summary>
    /// ID links the tile to its icon lookup in the Show methods and to its pack lookup in
    /// BuyValute.
    /// </summary>
    private readonly Property<string> IdProperty = new Property<string>(); //Id оффера
    private readonly Property<bool> isMainOfferProperty = new Property<bool>(); //Является ли офер главным в окне НЕХВАТКА
    private readonly Property<string> offerTimeTextProperty = new Property<string>();
    private readonly Property<string> offerCountTextProperty = new Property<string>();
    private readonly Property<string> offerMoneyProperty = new Property<string>();
    private readonly Property<string> offerRealProperty = new Property<string>();
    private readonly Property<string> offerTicketsProperty = new Property<string>();

    /// <summary>
    /// Holds the earliest Time.time at which BuyValute accepts the next click, not the time of the
    /// last click. It starts at 0, so the first click always passes.
    /// </summary>
    private float _lastClickTimestamp;
    /// <summary>
    /// Lockout in seconds, added to Time.time after each accepted click.
    /// </summary>
    private float _clickDelay = 1f;

    public Sprite ImageItem
    {
        get { return this.imageItemProperty.Value; }
        set { this.imageItemProperty.Value = value; }
    }

    public Color ColorPriceItem
    {
        get { return this.colorPriceItemProperty.Value; }
        set { this.colorPriceItemProperty.Value = value; }
    }

    public Color ColorOldPriceItem
    {
        get { return this.colorOldPriceItemProperty.Value; }
        set { this.colorOldPriceItemProperty.Value = value; }
    }

    public string StorePrice
    {
        get { return this.storePriceProperty.Value; }
        set { this.storePriceProperty.Value = value; }
    }

    public Sprite StorePriceIcon
    {
        get { return this.storePriceIconProperty.Value; }
        set { this.storePriceIconProperty.Value = value; }
    }

    public string Lname
    {
        get { return this.lnameProperty.Value; }
        set { this.lnameProperty.Value = value; }
    }

    public string SalePercent
    {
        get { return this.salePercentProperty.Value; }
        set { this.salePercentProperty.Value = value; }
    }

    public string OldPrice
    {
        get { return this.oldPriceProperty.Value; }
        set { this.oldPriceProperty.Value = value; }
    }

    public bool IconMoney
    {
        get { return this.iconMoneyProperty.Value; }
        set { this.iconMoneyProperty.Value = value; }
    }

    public bool IconReal
    {
        get { return this.iconRealProperty.Value; }
        set { this.iconRealProperty.Value = value; }
    }

    public bool IconTickets
    {
        get { return this.iconTicketsProperty.Value; }
        set { this.iconTicketsProperty.Value = value; }
    }

    public string TitleButton
    {
        get { return this.titleButtonProperty.Value; }
        set { this.titleButtonProperty.Value = value; }
    }

    public string MoneyInfo
    {
        get { return this.moneyInfoProperty.Value; }
        set { this.moneyInfoProperty.Value = value; }
    }

    public int SaleInt
    {
        get { return this.saleIntProperty.Value; }
        set { this.saleIntProperty.Value = value; }
    }

    public string SaleValue
    {
        get { return this.saleValueProperty.Value; }
        set { this.saleValueProperty.Value = value; }
    }

    public int CountIntValute
    {
        get { return this.countIntValuteProperty.Value; }
        set { this.countIntValuteProperty.Value = value; }
    }

    public string CountValute
    {
        get { return this.countValuteProperty.Value; }
        set { this.countValuteProperty.Value = value; }
    }

    public bool PopularIndicator
    {
        get { return this.popularIndicatorProperty.Value; }
        set { this.popularIndicatorProperty.Value = value; }
    }

    public SubTabType TypeValute
    {
        get { return this.typeValuteProperty.Value; }
        set { this.typeValuteProperty.Value = value; }
    }

    public string ID
    {
        get { return this.IdProperty.Value; }
        set { this.IdProperty.Value = value; }
    }

    public bool IsMainOffer
    {
        get { return this.isMainOfferProperty.Value; }
        set { this.isMainOfferProperty.Value = value; }
    }

    public string OfferTimeText
    {
        get { return this.offerTimeTextProperty.Value; }
        set { this.offerTimeTextProperty.Value = value; }
    }

    public string OfferCountText
    {
        get { return this.offerCountTextProperty.Value; }
        set { this.offerCountTextProperty.Value = value; }
    }

    public string OfferMoney
    {
        get { return this.offerMoneyProperty.Value; }
        set { this.offerMoneyProperty.Value = value; }
    }

    public string OfferReal
    {
        get { return this.offerRealProperty.Value; }
        set { this.offerRealProperty.Value = value; }
    }

    public string OfferTickets
    {
        get { return this.offerTicketsProperty.Value; }
        set { this.offerTicketsProperty.Value = value; }
    }

    // Иконка - Монеты
    public void ShowMoneyIcon()
    {
        // The icon lookup uses this.ID together with the currency type, so ID must be set before
        // this call.
        this.ImageItem = LobbySceneManager.Instance.spritesLobbyContainer.GetInnapsIcon(this.ID, InnapIconsTypes.MONEY);
        // Exactly one of the three flags ends up true, so views bound to them can tell which
        // single currency applies. The other two Show methods follow the same pattern.
        this.IconMoney = true;
        this.IconReal = false;
        this.IconTickets = false;
        // Price and old price get the same color for each currency, so switching currency recolors
        // both texts together.
        this.ColorPriceItem = new Color(0f, 0.7529412f, 0f);
        this.ColorOldPriceItem = new Color(0f, 0.7529412f, 0f);
    }

    // Иконка - Реали
    public void ShowRealIcon()
    {
        // Same pattern as ShowMoneyIcon, with the gold icon type and the real flag set.
        this.ImageItem = LobbySceneManager.Instance.spritesLobbyContainer.GetInnapsIcon(this.ID, InnapIconsTypes.GOLD);
        this.IconMoney = false;
        this.IconReal = true;
        this.IconTickets = false;
        this.ColorPriceItem = new Color(1f, 0.7058824f, 0f);
        this.ColorOldPriceItem = new Color(1f, 0.7058824f, 0f);
    }

    // Иконка - Билеты
    public void ShowTicketsIcon()
    {
        // Same pattern again, with the tickets icon type and the tickets flag set.
        this.ImageItem = LobbySceneManager.Instance.spritesLobbyContainer.GetInnapsIcon(this.ID, InnapIconsTypes.TICKETS);
        this.IconMoney = false;
        this.IconReal = false;
        this.IconTickets = true;
        this.ColorPriceItem = new Color(0.39607844f, 0.61960787f, 0.9254902f);
        this.ColorOldPriceItem = new Color(0.39607844f, 0.61960787f, 0.9254902f);
    }

    public void BuyValute()
    {
        // Clicks before the stored timestamp are dropped. With a 1 second delay, a click at
        // Time.time 10.0 sets the timestamp to 11.0; a click at 10.5 returns here, and one at 11.0
        // goes through.
        if(Time.time < _lastClickTimestamp)
        {
            return;
        }

        // The lockout is set before the pack lookup, so a click whose ID is not found still blocks
        // further clicks for the delay.
        _lastClickTimestamp = Time.time + _clickDelay;

        // Find returns the first pack whose id equals this tile's ID, or null when none matches.
        InappsBalanceData data = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetInappsData().Find(f => f.id == this.ID);
        // With no matching pack nothing is purchased, and the error log carries the ID so the
        // missing entry can be traced.
        if(data == null)
        {

            Debug.LogErrorFormat("OnPurchaseOffer. Can't find pack for ID : {0}", ID);
            return;
        }

        LobbySceneManager.Instance.GoPurchaseInnap(data);
    }
}
