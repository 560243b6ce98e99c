using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

/// <summary>
/// Contexto para el item perteneciente a la tienda de Vip
/// </summary>
public class VipItemContextData : Context
{
    /// <summary>
    /// ID de la subscripción
    /// </summary>
    private readonly Property<string> IdProperty = new Property<string>();
    /// <summary>
    /// Texto del título
    /// </summary>
    private readonly Property<string> titleTextProperty = new Property<string>();
    /// <summary>
    /// Texto del porcentaje de descuento
    /// </summary>
    private readonly Property<string> salePercentTextProperty = new Property<string>();
    /// <summary>
    /// Texto del precio anterior
    /// </summary>
    private readonly Property<string> oldPriceTextProperty = new Property<string>();
    /// <summary>
    /// Texto del precio actual
    /// </summary>
    private readonly Property<string> currentPriceTextProperty = new Property<string>();
    /// <summary>
    /// Texto del factor bonificador de dinero
    /// </summary>
    private readonly Property<string> moneyBonusFactorTextProperty = new Property<string>();
    /// <summary>
    /// Texto del factor bonificador de rango
    /// </summary>
    private readonly Property<string> rankBonusFactorTextProperty = new Property<string>();
    /// <summary>
    /// Texto del factor bonificador de tickets
    /// </summary>
    private readonly Property<string> ticketsBonusTextProperty = new Property<string>();
    /// <summary>
    /// Ícono de la divisa usada para compras
    /// </summary>
    private readonly Property<Sprite> storePriceIconProperty = new Property<Sprite>();
    /// <summary>
    /// Flag para mostrar el modo prueba de subscripción
    /// </summary>
    private readonly Property<bool> isShowSubscriptionTrialProperty = new Property<bool>();
    /// <summary>
    /// ID de la subscripción
    /// </summary>
    public string ID
    {
        get
        {
            // This ID is also the key that BuyVip sends, so it must match a subscription known to
            // the VIP model.
            return this.IdProperty.Value;
        }
        set
        {
            this.IdProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del título
    /// </summary>
    public string TitleText
    {
        get
        {
            return this.titleTextProperty.Value;
        }
        set
        {
            this.titleTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del porcentaje de descuento
    /// </summary>
    public string SalePercentText
    {
        get
        {
            return this.salePercentTextProperty.Value;
        }
        set
        {
            this.salePercentTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del precio anterior
    /// </summary>
    public string OldPriceText
    {
        get
        {
            return this.oldPriceTextProperty.Value;
        }
        set
        {
            this.oldPriceTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del precio actual
    /// </summary>
    public string CurrentPriceText
    {
        get
        {
            return this.currentPriceTextProperty.Value;
        }
        set
        {
            this.currentPriceTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del factor de bonificador de dinero
    /// </summary>
    public string MoneyBonusFactorText
    {
        get
        {
            return this.moneyBonusFactorTextProperty.Value;
        }
        set
        {
            this.moneyBonusFactorTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del factor de bonificador de rango
    /// </summary>
    public string RankBonusFactorText
    {
        get
        {
            return this.rankBonusFactorTextProperty.Value;
        }
        set
        {
            this.rankBonusFactorTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Texto del factor de bonificador de tickets
    /// </summary>
    public string TicketsBonusText
    {
        get
        {
            return this.ticketsBonusTextProperty.Value;
        }
        set
        {
            this.ticketsBonusTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Ícono de la divisa usada para compras
    /// </summary>
    public Sprite StorePriceIcon
    {
        get
        {
            return this.storePriceIconProperty.Value;
        }
        set
        {
            this.storePriceIconProperty.Value = value;
        }
    }
    /// <summary>
    /// Flag para mostrar el modo prueba de subscripción
    /// </summary>
    public bool IsShowSubscriptionTrial
    {
        get
        {
            return this.isShowSubscriptionTrialProperty.Value;
        }
        set
        {
            this.isShowSubscriptionTrialProperty.Value = value;
        }
    }
    /// <summary>
    /// Envía a comprar la subscripción pertinente al ID de este Item
    /// </summary>
    public void BuyVip()
    {
        // The purchase goes through the shared lobby model rather than this item, so the item
        // holds no purchase state; calling it before ID is set passes a null ID.
        GameEnvironment.Instance.LobbyModel.VipModel.BuyVip(this.ID);
    }
}
