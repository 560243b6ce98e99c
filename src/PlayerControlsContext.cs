/*
 * Bindable state for three ability buttons in battle (grenade, change position and night vision),
 * each with the same seven values: cooldown, fill, ticket price, alpha, a ticket display flag, an
 * active flag and an available flag. The constructor takes the player model from the
 * GameEnvironment singleton. Init resets every button and asks that model for each ability's
 * ticket price. Init runs at construction only when no NetController instance exists; otherwise
 * the values stay as they are until Init is called. Each public property wraps a private Property
 * so that bound views see each change.
 */
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

public class PlayerControlsContext : Context
{
    #region Other parameters

    /// <summary>
    /// Assigned once in the constructor and read only by Init for ticket prices, so it must not be
    /// null when Init runs.
    /// </summary>
    IPlayerBattleModel _playerModel;

    #endregion

    
    #region Main parameters

    /// <summary>
    /// Grenade group; the change position and night vision groups below follow the same layout, and
    /// Init treats all three the same way.
    /// </summary>
    private readonly Property<float> grenadeCooldownValueProperty = new Property<float>();
    private readonly Property<float> grenadeFillValueProperty = new Property<float>();
    private readonly Property<int> grenadeTicketsPriceProperty = new Property<int>();
    private readonly Property<float> buttonGrenadeAlphaProperty = new Property<float>();
    /// <summary>
    /// Init never sets the three ticket display flags, so they keep whatever value they had before.
    /// </summary>
    private readonly Property<bool> isShowGrenadeTicketsProperty = new Property<bool>();
    private readonly Property<bool> isGrenadeActiveProperty = new Property<bool>();
    private readonly Property<bool> isGrenadeAvailableProperty = new Property<bool>();

    private readonly Property<float> changePositionCooldownValueProperty = new Property<float>();
    private readonly Property<float> changePositionFillValueProperty = new Property<float>();
    private readonly Property<int> changePositionTicketsPriceProperty = new Property<int>();
    private readonly Property<float> buttonChangePositionAlphaProperty = new Property<float>();
    private readonly Property<bool> isShowPositionTicketsProperty = new Property<bool>();
    private readonly Property<bool> isChangePositionActiveProperty = new Property<bool>();
    private readonly Property<bool> isChangePositionAvailableProperty = new Property<bool>();

    private readonly Property<float> nightVisionCooldownValueProperty = new Property<float>();
    private readonly Property<float> nightVisionFillValueProperty = new Property<float>();
    private readonly Property<int> nightVisionTicketsPriceProperty = new Property<int>();
    private readonly Property<float> buttonNightVisionAlphaProperty = new Property<float>();
    private readonly Property<bool> isNightVisionActiveProperty = new Property<bool>();
    private readonly Property<bool> isShowNightVisionTicketsProperty = new Property<bool>();
    private readonly Property<bool> isNightVisionAvailableProperty = new Property<bool>();
    
    #endregion


    #region Constructor and Init property
    public PlayerControlsContext()
    {
        // The model is read first because Init uses it for the ticket prices.
        _playerModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel.PlayerModel;   
        // Without a NetController the context is filled at once with all three buttons active;
        // with one, Init has to be called separately, where some buttons can be turned off.
        if(NetController.Instance==null) Init();
    }

    #region Button Grenade

    public float GrenadeCooldownValue
    {
        get { return grenadeCooldownValueProperty.Value; }
        set { grenadeCooldownValueProperty.Value = value; }
    }

    public float GrenadeFillValue
    {
        get { return grenadeFillValueProperty.Value; }
        set { grenadeFillValueProperty.Value = value; }
    }

    public int GrenadeTicketsPrice
    {
        get { return grenadeTicketsPriceProperty.Value; }
        set { grenadeTicketsPriceProperty.Value = value; }
    }

    public float ButtonGrenadeAlpha
    {
        get { return buttonGrenadeAlphaProperty.Value; }
        set { buttonGrenadeAlphaProperty.Value = value; }
    }

    public bool IsShowGrenadeTickets
    {
        get { return isShowGrenadeTicketsProperty.Value; }
        set { isShowGrenadeTicketsProperty.Value = value; }
    }

    /// <summary>
    /// Set from Init's argument, while IsGrenadeAvailable is set to true by Init regardless of that
    /// argument, so the two flags can differ.
    /// </summary>
    public bool IsGrenadeActive
    {
        get { return isGrenadeActiveProperty.Value; }
        set { isGrenadeActiveProperty.Value = value; }
    }

    public bool IsGrenadeAvailable
    {
        get { return isGrenadeAvailableProperty.Value; }
        set { isGrenadeAvailableProperty.Value = value; }
    }

    #endregion

    #region Button Change position

    public float ChangePositionCooldownValue
    {
        get { return changePositionCooldownValueProperty.Value; }
        set { changePositionCooldownValueProperty.Value = value; }
    }

    public float ChangePositionFillValue
    {
        get { return changePositionFillValueProperty.Value; }
        set { changePositionFillValueProperty.Value = value; }
    }

    public int ChangePositionTicketsPrice
    {
        get { return changePositionTicketsPriceProperty.Value; }
        set { changePositionTicketsPriceProperty.Value = value; }
    }

    public float ButtonChangePositionAlpha
    {
        get { return buttonChangePositionAlphaProperty.Value; }
        set { buttonChangePositionAlphaProperty.Value = value; }
    }

    public bool IsShowPositionTickets
    {
        get { return isShowPositionTicketsProperty.Value; }
        set { isShowPositionTicketsProperty.Value = value; }
    }

    public bool IsChangePositionActive
    {
        get { return isChangePositionActiveProperty.Value; }
        set { isChangePositionActiveProperty.Value = value; }
    }

    public bool IsChangePositionAvailable
    {
        get { return isChangePositionAvailableProperty.Value; }
        set { isChangePositionAvailableProperty.Value = value; }
    }

    #endregion

    #region Button NightVision

    public float NightVisionCooldownValue
    {
        get { return nightVisionCooldownValueProperty.Value; }
        set { nightVisionCooldownValueProperty.Value = value; }
    }

    public float NightVisionFillValue
    {
        get { return nightVisionFillValueProperty.Value; }
        set { nightVisionFillValueProperty.Value = value; }
    }

    public int NightVisionTicketsPrice
    {
        get { return nightVisionTicketsPriceProperty.Value; }
        set { nightVisionTicketsPriceProperty.Value = value; }
    }

    public float ButtonNightVisionAlpha
    {
        get { return buttonNightVisionAlphaProperty.Value; }
        set { buttonNightVisionAlphaProperty.Value = value; }
    }

    public bool IsNightVisionActive
    {
        get { return isNightVisionActiveProperty.Value; }
        set { isNightVisionActiveProperty.Value = value; }
    }

    public bool IsShowNightVisionTickets
    {
        get { return isShowNightVisionTicketsProperty.Value; }
        set { isShowNightVisionTicketsProperty.Value = value; }
    }

    public bool IsNightVisionAvailable
    {
        get { return isNightVisionAvailableProperty.Value; }
        set { isNightVisionAvailableProperty.Value = value; }
    }

    #endregion

    /// <summary>
    /// Resets all three buttons in one call; each flag chooses whether that button starts active,
    /// and the defaults make all three active. Example: Init(true, false, true) gives alphas 1, 0
    /// and 1 and marks only the change position button inactive, while all three are still marked
    /// available.
    /// </summary>
    public void Init(bool isButtonGrenadeActive = true,bool isButtonChangePositionActive =true, bool isButtonNightVisionActive = true)
    {
        

        #region Button Grenade

        // Fill and cooldown start at 0 so a reused context shows no leftover cooldown from an
        // earlier call.
        GrenadeFillValue = 0;
        GrenadeCooldownValue = 0;
        // The price comes from the player model per ability type, so it reflects that model's
        // value at the moment Init runs.
        GrenadeTicketsPrice = _playerModel.GetAbilityTicketsPrice(AbilityType.ThrowGrenade);
        ButtonGrenadeAlpha = isButtonGrenadeActive ? 1 : 0;//if isButtonGrenadeActive=true ? then set 1 button alpha : else  0 button alpha.
        IsGrenadeActive = isButtonGrenadeActive;//Button grenade
        // Available is set to true for every button, even one passed in as inactive.
        IsGrenadeAvailable = true;

        #endregion



        #region  Button Change position

        ChangePositionCooldownValue = 0;
        ChangePositionFillValue = 0;
        // Same steps as the grenade group, with the price looked up for
        // AbilityType.ChangePosition.
        ChangePositionTicketsPrice = _playerModel.GetAbilityTicketsPrice(AbilityType.ChangePosition);
        ButtonChangePositionAlpha = isButtonChangePositionActive ? 1 : 0;//if isButtonChangePositionActive=true ? then set 1 button alpha : else  0 button alpha.
        IsChangePositionActive = isButtonChangePositionActive;//Button Revert position
        IsChangePositionAvailable = true;

        #endregion



        #region Button NightVision

        // Same reset as the other two groups; only the ability type used for the price differs.
        NightVisionFillValue = 0;
        NightVisionCooldownValue = 0;
        NightVisionTicketsPrice = _playerModel.GetAbilityTicketsPrice(AbilityType.NightVision);
        ButtonNightVisionAlpha = isButtonNightVisionActive ? 1 : 0;//if isButtonNightVisionActive=true ? then set 1 button alpha : else  0 button alpha.
        IsNightVisionActive = isButtonNightVisionActive;//Button NightVision
        IsNightVisionAvailable = true;
        #endregion
    }
    #endregion    
}
