/*
 * Holds the bindable data for the lobby weapon screen: the gun title, camouflage info, colours of
 * the assault and sniper tabs, and four collections that views render as the sub-menu, the
 * buy-camouflage button, the remaining-battle markers and the gun characteristic rows. Each public
 * method rebuilds one of these from balance and lobby data. Most methods clear their collection
 * first and then refill it, so each call replaces what an earlier call showed. The three
 * characteristic methods share ItemsCharactersGun, and the comparison method falls back to
 * ShowGunCharacters when it has no first gun. SetInfoCamuflage and AddItemButtonBuyCam both fill
 * ItemsCountLeftCam through AddItemsCountLeftCam.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class WeaponContextLobby : BaseStateContextLobby
{
    #region Overrides of BaseStateContextLobby

    /// <summary>
    /// Identifies this context to the lobby state machine as the weapon screen state.
    /// </summary>
    public override StateTypeLobby State
    {
        get { return StateTypeLobby.WeaponContextLobby; }
    }
    #endregion
	
    #region Fields
	
    /// <summary>
    /// Each Property wraps a value for the data-binding layer; views bound by path update when the
    /// value is set through the matching public property below.
    /// </summary>
    private readonly Property<string> currentGunNameProperty = new Property<string>();
    private readonly Property<bool> isShowPanelUpgradesProperty = new Property<bool>();
 
	private readonly Property<bool> isCamProperty = new Property<bool>();
	private readonly Property<bool> isOwnedProperty = new Property<bool>();
	
    private readonly Property<string> setCamNameProperty = new Property<string>();
    private readonly Property<string> leftCamBattleProperty = new Property<string>();
	
    private readonly Property<Texture2D> camuglageIconTextureProperty = new Property<Texture2D>();
    private readonly Property<Color> camuglageIconColorProperty = new Property<Color>();
	
    private readonly Property<Color> colorIconProperty = new Property<Color>();
    private readonly Property<Color> colorAssaultProperty = new Property<Color>();
    private readonly Property<Color> colorSniperProperty = new Property<Color>();
	
    private readonly Property<string> titleSniperRiflesProperty = new Property<string>();
    private readonly Property<string> titleAssaultRiflesProperty = new Property<string>();
    private readonly Property<string> titleBuyCamouflageProperty = new Property<string>();
	
    private readonly Property<bool> isShowCamouflageButtonProperty = new Property<bool>();
    private readonly Property<bool> isShowTutorialButtonViewProperty = new Property<bool>();
	
    private readonly Property<string> camouflageBonusesTextProperty = new Property<string>();
	
    /// <summary>
    /// The collections are readonly and are only cleared and refilled, so views bound to them keep
    /// the same instance.
    /// </summary>
    private readonly Collection<ButtonBuyCamData> itemsButtonBuyCam = new Collection<ButtonBuyCamData>();
    private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();
    private readonly Collection<CharacterData> itemsCharactersGun = new Collection<CharacterData>();
    private readonly Collection<ItemCountLeftCamData> itemsCountLeftCam = new Collection<ItemCountLeftCamData>();

	/// <summary>
	/// Plain public fields rather than Property wrappers, so changing them sends no binding
	/// notification to views.
	/// </summary>
	public WeaponBalanceData CurrentGun;

	public TypeStateButtonBuy CurrentStateButtonBuy;

    public WeaponCamouflagesBalanceData CurrentCamuflage;
    #endregion

    #region Public Methods

    #region Gets/Sets

    public string CurrentGunName
    {
        get { return currentGunNameProperty.Value; }
        set { currentGunNameProperty.Value = value; }
    }

    public bool IsShowPanelUpgrades
    {
        get { return isShowPanelUpgradesProperty.Value; }
        set { isShowPanelUpgradesProperty.Value = value; }
    }

    public bool IsCam
    {
        get { return isCamProperty.Value; }
        set { isCamProperty.Value = value; }
    }
    public bool IsOwned
    {
        get { return isOwnedProperty.Value; }
        set { isOwnedProperty.Value = value; }
    }

    public string SetCamName
    {
        get { return setCamNameProperty.Value; }
        set { setCamNameProperty.Value = value; }
    }

    public string LeftCamBattle
    {
        get { return leftCamBattleProperty.Value; }
        set { leftCamBattleProperty.Value = value; }
    }

    public Texture2D CamuglageIconTexture
    {
        get { return camuglageIconTextureProperty.Value; }
        set { camuglageIconTextureProperty.Value = value; }
    }

    public Color CamuglageIconColor
    {
        get { return camuglageIconColorProperty.Value; }
        set { camuglageIconColorProperty.Value = value; }
    }

    public Color ColorIcon
    {
        get { return colorIconProperty.Value; }
        set { colorIconProperty.Value = value; }
    }
    public Color ColorAssault
    {
        get { return colorAssaultProperty.Value; }
        set { colorAssaultProperty.Value = value; }
    }
    public Color ColorSniper
    {
        get { return colorSniperProperty.Value; }
        set { colorSniperProperty.Value = value; }
    }
    
    public string TitleSniperRifles
    {
        get { return titleSniperRiflesProperty.Value; }
        set { titleSniperRiflesProperty.Value = value; }
    }

    public string TitleAssaultRifles
    {
        get { return titleAssaultRiflesProperty.Value; }
        set { titleAssaultRiflesProperty.Value = value; }
    }

    public string TitleBuyCamouflage
    {
        get { return titleBuyCamouflageProperty.Value; }
        set { titleBuyCamouflageProperty.Value = value; }
    }

    public bool IsShowCamouflageButton
    {
        get { return isShowCamouflageButtonProperty.Value; }
        set { isShowCamouflageButtonProperty.Value = value; }
    }

    public bool IsShowTutorialButtonView
    {
        get { return isShowTutorialButtonViewProperty.Value; }
        set { isShowTutorialButtonViewProperty.Value = value; }
    }

    public string CamouflageBonusesText
    {
        get { return camouflageBonusesTextProperty.Value; }
        set { camouflageBonusesTextProperty.Value = value; }
    }

    public Collection<ButtonBuyCamData> ItemsButtonBuyCam
    {
        get { return itemsButtonBuyCam; }
    }

    public Collection<SubMenuContextData> ItemsSubMenu
    {
        get { return itemsSubMenu; }
    }

    public Collection<CharacterData> ItemsCharactersGun
    {
        get { return itemsCharactersGun; }
    }

    public Collection<ItemCountLeftCamData> ItemsCountLeftCam
    {
        get { return itemsCountLeftCam; }
    }

    #endregion

    /// <summary>
    /// Greys out the tab that is not active. Both lights up both tabs. Any other enum value leaves
    /// both colours as they were.
    /// </summary>
    public void UpdateWeaponTypeButtons(WeaponListState weaponListState)
    {
        switch(weaponListState)
        {
            case WeaponListState.Automatic:
                SetEnableAutomatic(true);
                SetEnableSniper(false);
                break;
            case WeaponListState.Sniper:
                SetEnableSniper(true);
                SetEnableAutomatic(false);
                break;
            case WeaponListState.Both:
                SetEnableAutomatic(true);
                SetEnableSniper(true);
                break;
        }
    }

    /// <summary>
    /// Resets IsCam, then sets the title. With both guns the title is "A vs B" in upper case and
    /// the method returns early. With one gun the title is that gun's name. With neither gun the
    /// title keeps its previous text.
    /// </summary>
    public void ShowGun(WeaponLobbyData saveGun, WeaponLobbyData secondGun = null)
    {
        IsCam = false;

        if (secondGun != null && saveGun != null)
        {
            // Each name goes through Localization.CheckKey before upper-casing, so gun names are
            // treated as localization keys.
            CurrentGunName = string.Format("{0} vs {1}", Localization.CheckKey(saveGun.name).ToUpper(),
                Localization.CheckKey(secondGun.name).ToUpper());
            return;
        }
        else if(saveGun != null)
        {
            CurrentGunName = Localization.CheckKey(saveGun.name).ToUpper();
        }
        if (secondGun != null)
        {
            CurrentGunName = Localization.CheckKey(secondGun.name).ToUpper();
        }
    }

    /// <summary>
    /// Добавление подменю
    /// </summary>
    public void AddItemsSubMenu(List<WeaponLobbyData> weapons)
    {
        // Rebuilds the weapon sub-menu. Id is read from Count before each Add, so ids run 0, 1, 2…
        // in list order, and SetColorSubmenu selects entries by that id.
        ItemsSubMenu.Clear();
        foreach (WeaponLobbyData item in weapons)
        {
			// TabType comes from Enum.Parse on idWeapon, so every idWeapon must be the exact name
			// of a SubTabType member, or Enum.Parse throws ArgumentException.
			ItemsSubMenu.Add(new SubMenuContextData()
			{
				Id = ItemsSubMenu.Count,
				IdS = item.idWeapon,
                Label = Localization.CheckKey(item.name).ToLower(),
                ColorText = Color.gray,
				IsClose = false,
				IsChoose = false,
				TabType = (SubTabType)Enum.Parse(typeof(SubTabType), item.idWeapon)
			});
        }
    }

    /// <summary>
    /// Camouflage overload of the sub-menu builder. It uses the same 0-based id scheme, keeps the
    /// label case as localized and sets no TabType.
    /// </summary>
    public void AddItemsSubMenu(IEnumerable<CamouflageViewData> camouflages)
    {
        ItemsSubMenu.Clear();
        foreach (CamouflageViewData item in camouflages)
        {
            ItemsSubMenu.Add(new SubMenuContextData()
            {
                Id = ItemsSubMenu.Count,
                IdS = item.idCamouflage,
                Label = Localization.CheckKey(item.nameCamouflage),
                ColorText = Color.gray,
                IsClose = false,
                IsChoose = false
            });
        }
    }

    /// <summary>
    /// Marks one sub-menu entry as chosen in white and dims all others with the 60% white colour.
    /// If no entry has IDItem, every entry is dimmed and unchosen.
    /// </summary>
    public void SetColorSubmenu(int IDItem)
    {
        foreach (SubMenuContextData item in ItemsSubMenu)
        {
            if (item.Id == IDItem)
            {
                item.ColorText = Color.white;
				item.IsChoose = true;
			}
            else
            {
				item.IsChoose = false;
                item.ColorText = Utils.ColorForObject(TypeColors.WHITE_ALFA60);
            }
        }
    }

    /// <summary>
    /// Active tab is pure white, inactive is the shared translucent white from
    /// Utils.ColorForObject. SetEnableSniper mirrors this for the sniper tab.
    /// </summary>
    public void SetEnableAutomatic(bool isEnable)
    {
        if (isEnable)
        {
            ColorAssault = Color.white;
        }
        else
        {
            ColorAssault = Utils.ColorForObject(TypeColors.WHITE_ALFA60);
        }
    }

    public void SetEnableSniper(bool isEnable)
    {
        if (isEnable)
        {
            ColorSniper = Color.white;
        }
        else
        {
            ColorSniper = Utils.ColorForObject(TypeColors.WHITE_ALFA60);
        }
    }

    /// <summary>
    /// Rebuilds the single buy-camouflage button, always at index 0. Checks run in this order:
    /// content lock (cup if a tournament is given, otherwise daily visits), rank too low,
    /// camouflage already painted on this gun, coin price, real-money price. Only the first match
    /// sets the button.
    /// </summary>
    public void AddItemButtonBuyCam(CamouflageViewData camouflage, CustomPlayerDataWeapon currentGun, TournamentId lockTournamentId, int dayVisitNeeded = -1, bool isContentLocked = false)
    {
        ItemsButtonBuyCam.Clear();
        // The new entry is added before any checks so that every branch below can address
        // ItemsButtonBuyCam[0].
        itemsButtonBuyCam.Add(new ButtonBuyCamData());
        if (isContentLocked)
        {
            // A tournament lock wins over a daily-visit lock. With no tournament, dayVisitNeeded
            // is passed on as is, including its default of -1.
            if (lockTournamentId != TournamentId.None)
            {
                ItemsButtonBuyCam[0].LockTournamentId = lockTournamentId;
                ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.NeedCup, camouflage, 0, 1);
            }
            else
            {
                ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.NeedDailyVisit, camouflage, 0, dayVisitNeeded);
            }

            ItemsCountLeftCam.Clear();
            return;
        }

        // Compares the camouflage's unlock level with the player's current rank level from the
        // global GameEnvironment.
        if (camouflage.unlockLevel > GameEnvironment.Instance.Player.GetCurrentRankLevel())
        {
            ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.NeedRank, camouflage, 0, 1);
            ItemsCountLeftCam.Clear();
        }
        else if (currentGun != null && currentGun.paint == camouflage.idCamouflage)
        {
            ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.Set, camouflage, currentGun.paintLeft, 1);
            AddItemsCountLeftCam(camouflage);
        }
        else if (camouflage.priceMoney > 0)
        {
            ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.BuyCoin, camouflage, camouflage.countMax, 1);
            ItemsCountLeftCam.Clear();
        }
        else if (camouflage.priceReal > 0)
        {
            ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.BuyDonate, camouflage, camouflage.countMax, 1);
            ItemsCountLeftCam.Clear();
        }
    }

    /// <summary>
    /// Draws countBattles markers and whitens the first countLeft of them. For example, 5 and 3
    /// give three white markers followed by two dark ones. If either count is zero or negative, the
    /// list stays empty.
    /// </summary>
    public void AddItemsCountLeftCam(int countBattles, int countLeft)
    {
        ItemsCountLeftCam.Clear();
        if (countBattles > 0 && countLeft > 0)
        {
            for (int i = 0; i < countBattles; i++)
            {
              ItemsCountLeftCam.Add(new ItemCountLeftCamData(){ColorActive = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK)});
            }
            for (int i = 0; i < countLeft; i++)
            {
                ItemsCountLeftCam[i].ColorActive = Color.white;
            }
        }
    }

    /// <summary>
    /// Draws countMax markers for the camouflage. Count is read before each Add, so marker i is
    /// white while i &lt; countLeft. For example, countMax 4 and countLeft 2 give white, white,
    /// dark, dark. A null camouflage leaves the list empty.
    /// </summary>
    public void AddItemsCountLeftCam(CamouflageViewData camouflage)
    {
        ItemsCountLeftCam.Clear();
        if (camouflage == null)
        {
            return;
        }

		for (var i = 0; i < camouflage.countMax; i++) {
			ItemsCountLeftCam.Add(new ItemCountLeftCamData () {
				ColorActive = ItemsCountLeftCam.Count < camouflage.countLeft
					? Color.white
					: Utils.ColorForObject (TypeColors.UNACTIVE_BLACK)
			});
		}
    }

    /// <summary>
    /// Fills the camouflage info panel when both the texture data and the view data are given.
    /// Otherwise it blanks the panel, hides the icon with a clear colour and shows the
    /// buy-camouflage title instead.
    /// </summary>
    public void SetInfoCamuflage(CamouflagesData cam = null, CamouflageViewData camouflage = null, WeaponCamouflageModelData camouflageModelData = null)
    {
        ItemsCountLeftCam.Clear();
        if (cam != null && camouflage != null)
        {
            SetCamName = Localization.CheckKey(camouflage.nameCamouflage).ToLower();
            // Uses the model's countLeft when a model is given, else the view data's own value.
            // The text is the localized "left" word plus a battle count, lower-cased.
            LeftCamBattle = string.Format("{0} {1}", Localization.CheckKey("TK_LEFT_NAME"), Utils.GetBattlesLocalized(camouflageModelData != null ? camouflageModelData.countLeft : camouflage.countLeft)).ToLower();
            CamuglageIconTexture = cam.CamouflageTexture;
            CamuglageIconColor = Color.white;
            TitleBuyCamouflage = string.Empty;

            // Copies the model's countLeft into the passed view data object. This changes the
            // caller's instance, and it must happen before AddItemsCountLeftCam so that the
            // markers match the text.
            if (camouflageModelData != null)
            {
                camouflage.countLeft = camouflageModelData.countLeft;
            }
            AddItemsCountLeftCam(camouflage);
        }
        else
        {
            SetCamName = string.Empty;
            LeftCamBattle = string.Empty;
            CamuglageIconTexture = null;
            CamuglageIconColor = Color.clear;
            TitleBuyCamouflage = Localization.CheckKey("TK_BUYCAMOUFLAGE_NAME");
        }
    }

    

    /// <summary>
    /// Returns true only for the damage characteristic, and only when the camouflage has a Damage
    /// bonus entry whose value is above zero. The characteristic builders use this to colour the
    /// damage number green.
    /// </summary>
    private bool IsCamouaflageAddFactor(UpgradeTypes upgradeType, CamouflageViewData camouflage)
    {
        if (upgradeType != UpgradeTypes.damage || camouflage == null)
            return false;

        var value = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Damage);

        if (value == null)
            return false;
        else
            return value.value > 0f;

    }

    /// <summary>
    /// Заполнение данных по характеристикам пушки
    /// </summary>
	public void ShowGunCharacters(WeaponLobbyData firstWeaponCharacters, CamouflageViewData camouflage = null)
    {
        // Builds the six characteristic rows of one gun in a fixed order: damage, recoil,
        // noizeaccuracy, reload, zoom, magazine. A camouflage row follows when a camouflage is
        // given. If the gun has no values list, the rows stay empty.
        ItemsCharactersGun.Clear();
		if (firstWeaponCharacters.values==null) {
			return;
		}

		CharactersViewData firstWeapon;
		// The shown value is currentValue times currentModifier. The bar is that value placed
		// between minValueUpgrade and maxValueUpgrade. For example, 40 × 1.25 = 50 with a range of
		// 20 to 80 gives (50 − 20) / 60 = 0.5.
		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.damage);

		ItemsCharactersGun.Add(new CharacterData()
        {
			TypeCharacter = UpgradeTypes.damage,
            NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
            IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor(firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = string.Format("{0}/{1}", Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue * firstWeapon.currentModifier), firstWeapon.maxValue),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier - firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade- firstWeapon.minValueUpgrade),
            IsSlider = true,
            IsCamouflage = false
        });

		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.recoil);

		// Recoil's bar divides by maxValueUpgrade alone, so its lower bound is treated as zero.
		// For example, 30 with a max of 60 gives 0.5. The comparison method uses the same zero
		// bound for recoil.
		float latCurrentRecoilValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier)/firstWeapon.maxValueUpgrade;

		ItemsCharactersGun.Add(new CharacterData()
		{
			TypeCharacter = UpgradeTypes.recoil,
			NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
			IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor(firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue * firstWeapon.currentModifier),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = latCurrentRecoilValueSlider,
			IsSlider = true,
			IsCamouflage = false
		});
		 
		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.noizeaccuracy);

		ItemsCharactersGun.Add(new CharacterData()
		{
			TypeCharacter = UpgradeTypes.noizeaccuracy,
			NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
			IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor(firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue * firstWeapon.currentModifier),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier - firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade - firstWeapon.minValueUpgrade),
			IsSlider = true,
			IsCamouflage = false
		});

		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.reload);

		ItemsCharactersGun.Add(new CharacterData()
		{
			TypeCharacter = UpgradeTypes.reload,
			NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
			IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor(firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue * firstWeapon.currentModifier),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier- firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade - firstWeapon.minValueUpgrade),
			IsSlider = true,
			IsCamouflage = false
		});

		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.zoom);

		ItemsCharactersGun.Add(new CharacterData()
		{
			TypeCharacter = UpgradeTypes.zoom,
			NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
			IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor (firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue * firstWeapon.currentModifier),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier- firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade - firstWeapon.minValueUpgrade),
			IsSlider = true,
			IsCamouflage = false
		});

		// The magazine row is the only fixed row with IsSlider false, so its number shows without
		// a bar.
		firstWeapon = firstWeaponCharacters.values.Find((character) => character.type == UpgradeTypes.magazine);

		ItemsCharactersGun.Add(new CharacterData()
		{
			TypeCharacter = UpgradeTypes.magazine,
			NameCharacter = Localization.CheckKey(firstWeapon.name).ToLower(),
			Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(firstWeapon.type.ToString(), firstWeaponCharacters.valuesStatic.type),
			IconColor = Color.white,
			CountColor = IsCamouaflageAddFactor(firstWeapon.type, camouflage) ? Color.green : Color.white,
			CurrentValue = Utils.GetWeaponUpgradeValue(firstWeapon.type,firstWeapon.currentValue* firstWeapon.currentModifier),
			DopValue = string.Empty,
			DopColor = Color.white,
			DopValueSlider = 0f,
			CurrentColor = Color.white,
			CurrentValueSlider = (firstWeapon.currentValue * firstWeapon.currentModifier - firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade - firstWeapon.minValueUpgrade),
			IsSlider = false,
			IsCamouflage = false
		});

		// The camouflage row is flagged IsCamouflage and coloured green. It carries bonus texts
		// instead of a value. The percentages are the factor × 100, truncated to an int, so 0.2
		// shows as "+20%". The locator value is divided by 1000 and shown with the seconds label.
		if (camouflage != null) {
			var damageFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Damage);
			var moneyFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Money);
			var pointsFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Points);
			var locatorTime = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Locator);
			ItemsCharactersGun.Add(new CharacterData()
			{
				NameCharacter = Localization.CheckKey(camouflage.nameCamouflage).ToLower(),
				IconColor = Color.green,
				CountColor = Color.green,
				CurrentValue = string.Format(string.Empty),
				DopValue = string.Format(string.Empty),
				DopColor = Color.white,
				DopValueSlider = 0f,
				CurrentColor = Color.white,
				CurrentValueSlider = 0f,
				IsSlider = false,
				IsCamouflage = true,
				CamouflagePointsFactorText = pointsFactor != null ? string.Format("+{0}% {1}",(int)(pointsFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
				CamouflageMoneyFactorText = moneyFactor != null ? string.Format("+{0}% {1}",(int)(moneyFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_MONEY_NAME").ToUpper()) : string.Empty,
				CamouflageDamageFactorText = damageFactor != null ? string.Format("+{0}% {1}",(int)(damageFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_DAMAGE_NAME").ToUpper()) : string.Empty,
				CamouflageLocatorTimeText = locatorTime != null ? string.Format("+{0} {1} {2}", locatorTime.value/1000f, 
				Localization.CheckKey("TK_SEC_NAME").ToUpper(),
				Localization.CheckKey("TK_CAMFACTOR_LOCATORTIME_NAME").ToUpper()) : string.Empty,
				CamouflageHealthFactorText = string.Empty,
				CamouflageInvisibleTimeText = string.Empty
			});
		}
    }

	/// <summary>
	/// Builds one row per entry in the gun's values, in list order, using currentValue without
	/// currentModifier. Then it appends the camouflage bonus row and raises the damage row by the
	/// camouflage's damage factor. It returns with no rows if either the values list or the
	/// camouflage is null.
	/// </summary>
	public void ShowGunCharactersCamouflage(WeaponLobbyData weapon, CamouflageViewData camouflage)
	{
		ItemsCharactersGun.Clear();
		if (weapon.values==null) {
			return;
		}
		if (camouflage == null) {
			return;
		}
		// IsSlider is false only for magazine, and only damage gets the "/maxValue" suffix, as in
		// ShowGunCharacters.
		foreach (CharactersViewData characters in weapon.values)
		{
			if (characters.type == UpgradeTypes.damage)
			{
				ItemsCharactersGun.Add(new CharacterData()
					{
						TypeCharacter = characters.type,
						NameCharacter = Localization.CheckKey(characters.name).ToLower(),
						Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(characters.type.ToString(), weapon.valuesStatic.type),
						IconColor = Color.white,
						CountColor = IsCamouaflageAddFactor (characters.type, camouflage) ? Color.green : Color.white,
						CurrentValue = Utils.GetWeaponUpgradeValue(characters.type,characters.currentValue) +
							string.Format("/{0}", characters.maxValue),
						DopValue = string.Empty,
						DopColor = Color.white,
						DopValueSlider = 0f,
						CurrentColor = Color.white,
						CurrentValueSlider = (characters.currentValue - characters.minValueUpgrade) /
							(characters.maxValueUpgrade - characters.minValueUpgrade),
						IsSlider = characters.type != UpgradeTypes.magazine,
						IsCamouflage = false
					});
			}
			else
			{
				ItemsCharactersGun.Add(new CharacterData()
				{
					TypeCharacter = characters.type,
					NameCharacter = Localization.CheckKey(characters.name).ToLower(),
					Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(characters.type.ToString(), weapon.valuesStatic.type),
					IconColor = Color.white,
					CountColor = IsCamouaflageAddFactor (characters.type, camouflage) ? Color.green : Color.white,
					CurrentValue = Utils.GetWeaponUpgradeValue(characters.type,characters.currentValue),
					DopValue = string.Empty,
					DopColor = Color.white,
					DopValueSlider = 0f,
					CurrentColor = Color.white,
					CurrentValueSlider = (characters.currentValue - characters.minValueUpgrade) /
						(characters.maxValueUpgrade - characters.minValueUpgrade),
					IsSlider = characters.type != UpgradeTypes.magazine,
					IsCamouflage = false
				});
			}
		}

		// Each bonus is looked up by type. A missing bonus yields null, and its text is left
		// empty.
		var damageFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Damage);
		var moneyFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Money);
		var pointsFactor = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Points);
		var locatorTime = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Locator);

		ItemsCharactersGun.Add(new CharacterData()
			{
				NameCharacter = Localization.CheckKey(camouflage.nameCamouflage).ToLower(),
				IconColor = Color.green,
				CountColor = Color.green,
				CurrentValue = string.Format(string.Empty),
				DopValue = string.Format(string.Empty),
				DopColor = Color.white,
				DopValueSlider = 0f,
				CurrentColor = Color.white,
				CurrentValueSlider = 0f,
				IsSlider = false,
				IsCamouflage = true,
				CamouflagePointsFactorText = pointsFactor != null ? string.Format("+{0}% {1}",(int)(pointsFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
				CamouflageMoneyFactorText = moneyFactor != null ? string.Format("+{0}% {1}",(int)(moneyFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_MONEY_NAME").ToUpper()) : string.Empty,
				CamouflageDamageFactorText = damageFactor != null ? string.Format("+{0}% {1}",(int)(damageFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_DAMAGE_NAME").ToUpper()) : string.Empty,
				CamouflageLocatorTimeText = locatorTime != null ? string.Format("+{0} {1} {2}", locatorTime.value/1000f,
				Localization.CheckKey("TK_SEC_NAME").ToUpper(),
				Localization.CheckKey("TK_CAMFACTOR_LOCATORTIME_NAME").ToUpper()) : string.Empty,
				CamouflageHealthFactorText = string.Empty,
				CamouflageInvisibleTimeText = string.Empty
			});

		// This runs after the rows are built because it finds the existing damage row and
		// overwrites its number and bar. For example, damage 40 with factor 0.25 becomes 40 × 1.25
		// = 50, and the bar is recomputed from 50 on the same min–max range. The "/maxValue"
		// suffix is not added back here.
		if (damageFactor!=null) {
			var type = UpgradeTypes.damage;
			var firstWeapon = weapon.values.Find((character) => character.type == type);
			if (firstWeapon!=null) {
				var cd = ItemsCharactersGun.Find((f) => f.TypeCharacter==type);
				var newValue = firstWeapon.currentValue*(1+ damageFactor.value);
				cd.CurrentValue = Utils.GetWeaponUpgradeValue(type,newValue);
				cd.CurrentValueSlider = (newValue - firstWeapon.minValueUpgrade) / (firstWeapon.maxValueUpgrade - firstWeapon.minValueUpgrade);
			}
		}
	}

    /// <summary>
    /// Заполнение данных по сравнению характеристикам пушек обоих картационов
    /// </summary>
    public void ShowGunsComparsionCharacters(WeaponLobbyData firstWeaponCharacters, WeaponLobbyData secondWeaponCharacters, CamouflageViewData camouflageFirstWeapon = null)
    {
        // Compares two guns with the second gun's numbers as the displayed values. With no second
        // gun, no rows are shown. With no first gun, it shows the second gun alone through
        // ShowGunCharacters, without a camouflage.
        ItemsCharactersGun.Clear();

        if (secondWeaponCharacters == null)
        {
            return;
        }
        if (firstWeaponCharacters == null)
        {
            ShowGunCharacters(secondWeaponCharacters, null);
            return;
        }

        // Rows follow the first gun's characteristic order. Each row is matched to the second
        // gun's entry of the same type.
        foreach (var item in firstWeaponCharacters.values)
        {
			var characterValue = secondWeaponCharacters.values.Find(f=>f.type==item.type);

			float firstValue = item.currentValue * item.currentModifier;
			float secondValue = characterValue.currentValue * characterValue.currentModifier;
			float firstMinValueUpgrade = item.minValueUpgrade;
			float secondMinValueUpgrade = characterValue.minValueUpgrade;
			if (item.type== UpgradeTypes.recoil) {
				firstMinValueUpgrade = secondMinValueUpgrade = 0f;
			}
			float firstSlider = (firstValue - firstMinValueUpgrade) / (item.maxValueUpgrade - firstMinValueUpgrade);
			float secondSlider = (secondValue - secondMinValueUpgrade) / (characterValue.maxValueUpgrade - secondMinValueUpgrade);
			// isPositive means the second gun's value is larger. When true, the bars draw the
			// first gun's value as the base and the second as the extra length. Otherwise they are
			// swapped, so the shorter bar always sits on top.
			bool isPositive = secondValue > firstValue;
			bool isEqual = secondValue == firstValue;

			ItemsCharactersGun.Add(new CharacterData()
			{
				TypeCharacter = item.type,
				NameCharacter = Localization.CheckKey(characterValue.name).ToLower(),
				Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(characterValue.type.ToString(), secondWeaponCharacters.valuesStatic.type),
				IconColor = Color.white,
				CountColor = Color.white,
				CurrentValue = item.type==UpgradeTypes.damage ? Utils.GetWeaponUpgradeValue(characterValue.type,secondValue)  + string.Format("/{0}", characterValue.maxValue) : Utils.GetWeaponUpgradeValue(characterValue.type,secondValue),
				DopValue = isEqual ? string.Empty : string.Format("{0}{1}", isPositive ? "+" : string.Empty, Utils.GetWeaponUpgradeValue(characterValue.type,secondValue - firstValue)),
				DopColor = isPositive ? Color.green : Color.red,
				DopValueSlider = isPositive ? secondSlider : firstSlider,
				CurrentColor = Color.white,
				CurrentValueSlider = isPositive ? firstSlider : secondSlider,
                IsSlider = item.type != UpgradeTypes.magazine,
                IsCamouflage = false
			});
        }

        // The first gun's camouflage bonuses are appended in red, as a row built the same way as
        // in the other two methods.
        if (camouflageFirstWeapon != null)
        {
            var damageFactor = camouflageFirstWeapon.values.Find(f => f.type == TypeValuesCamouflage.Damage);
            var moneyFactor = camouflageFirstWeapon.values.Find(f => f.type == TypeValuesCamouflage.Money);
            var pointsFactor = camouflageFirstWeapon.values.Find(f => f.type == TypeValuesCamouflage.Points);
			var locatorTime = camouflageFirstWeapon.values.Find(f => f.type == TypeValuesCamouflage.Locator);

            ItemsCharactersGun.Add(new CharacterData()
				{
					NameCharacter = Localization.CheckKey(camouflageFirstWeapon.nameCamouflage).ToLower(),
					IconColor = Color.red,
					CountColor = Color.red,
					CurrentValue = string.Format(string.Empty ),
					DopValue = string.Format(string.Empty),
					DopColor = Color.white,
					DopValueSlider = 0f,
					CurrentColor = Color.white,
					CurrentValueSlider = 0f,
					IsSlider = false,
					IsCamouflage = true,
					CamouflagePointsFactorText = pointsFactor != null ? string.Format("+{0}% {1}",(int)(pointsFactor.value*100 ), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
					CamouflageMoneyFactorText = moneyFactor != null ? string.Format("+{0}% {1}",(int)(moneyFactor.value*100), Localization.CheckKey("TK_CAMFACTOR_MONEY_NAME").ToUpper()) : string.Empty,
					CamouflageDamageFactorText = damageFactor != null ? string.Format("+{0}% {1}",(int)(damageFactor.value*100), Localization.CheckKey("TK_CAMFACTOR_DAMAGE_NAME").ToUpper()) : string.Empty,
					CamouflageLocatorTimeText = locatorTime != null ? string.Format("+{0} {1} {2}", locatorTime.value/1000f,
					Localization.CheckKey("TK_SEC_NAME").ToUpper(),
					Localization.CheckKey("TK_CAMFACTOR_LOCATORTIME_NAME").ToUpper()) : string.Empty,
					CamouflageHealthFactorText = string.Empty,
					CamouflageInvisibleTimeText = string.Empty
				});
        }
    }

    /// <summary>
    /// Lets callers toggle the upgrades panel through the bound IsShowPanelUpgrades flag.
    /// </summary>
    public void SetVisiblePanelUpgrades(bool isShow)
    {
        IsShowPanelUpgrades = isShow;
    }

    #endregion
}
