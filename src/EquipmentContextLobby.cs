/*
 * Holds the data-bound view state for the lobby's equipment screen. Property<T> fields back its
 * labels, flags, textures and colours, and Collection<T> fields back its lists of stat rows,
 * submenu tabs, the camouflage buy button and remaining-battle pips. The Show* methods rebuild the
 * stat rows from armor and camouflage data, and each one clears ItemsCharactersArmor first. The
 * AddItems* and SetInfoCamuflage methods rebuild the other lists in the same clear-then-fill way.
 * AddItemButtonBuyCam and both SetInfoCamuflage overloads clear ItemsCountLeftCam and may refill
 * it through an AddItemsCountLeftCam overload, so whichever of them runs last decides which pips
 * show.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class EquipmentContextLobby : BaseStateContextLobby
{
	/// <summary>
	/// Reports which lobby state this context represents. The value is fixed for every instance.
	/// </summary>
	public override StateTypeLobby State { get { return StateTypeLobby.EquipmentContextLobby; } }

	/// <summary>
	/// Each public property below reads and writes the Value of a readonly Property&lt;T&gt; field.
	/// The Property&lt;T&gt; object stays the same for the context's lifetime, and only its Value
	/// changes.
	/// </summary>
	private readonly Property<string> currentArmorNameProperty = new Property<string>();
	public string CurrentArmorName { get { return this.currentArmorNameProperty.Value; } set { this.currentArmorNameProperty.Value = value; } }

	private readonly Property<bool> isShowPanelUpgradesProperty = new Property<bool>();
	public bool IsShowPanelUpgrades { get { return this.isShowPanelUpgradesProperty.Value; } set { this.isShowPanelUpgradesProperty.Value = value; } }

	private readonly Property<bool> isShowCamouflageButtonProperty = new Property<bool>();
	public bool IsShowCamouflageButton { get { return this.isShowCamouflageButtonProperty.Value; } set { this.isShowCamouflageButtonProperty.Value = value; } }

	/// <summary>
	/// ShowArmor resets this to false. No other method in this class sets it.
	/// </summary>
	private readonly Property<bool> isCamProperty = new Property<bool>();
	public bool IsCam { get { return this.isCamProperty.Value; } set { this.isCamProperty.Value = value; } }

	private readonly Property<bool> isOwnedProperty = new Property<bool>();
	public bool IsOwned { get { return this.isOwnedProperty.Value; } set { this.isOwnedProperty.Value = value; } }

	private readonly Property<string> currentCamNameProperty = new Property<string>();
    public string CurrentCamName { get { return this.currentCamNameProperty.Value; } set { this.currentCamNameProperty.Value = value; } }

	private readonly Property<string> setCamNameProperty = new Property<string>();
	public string SetCamName { get { return this.setCamNameProperty.Value; } set { this.setCamNameProperty.Value = value; } }

	private readonly Property<string> leftCamBattleProperty = new Property<string>();
	public string LeftCamBattle { get { return this.leftCamBattleProperty.Value; } set { this.leftCamBattleProperty.Value = value; } }

	private readonly Property<Texture2D> camuglageIconTextureProperty = new Property<Texture2D>();
    public Texture2D CamuglageIconTexture { get { return this.camuglageIconTextureProperty.Value; } set { this.camuglageIconTextureProperty.Value = value; } }

	private readonly Property<Color> camuglageIconColorProperty = new Property<Color>();
    public Color CamuglageIconColor { get { return this.camuglageIconColorProperty.Value; } set { this.camuglageIconColorProperty.Value = value; } }

	private readonly Property<Color> colorIconProperty = new Property<Color>();
	public Color ColorIcon { get { return colorIconProperty.Value; } set { colorIconProperty.Value = value; } }

	private readonly Property<string> titleBuyCamouflageProperty = new Property<string>();
    public string TitleBuyCamouflage { get { return this.titleBuyCamouflageProperty.Value; } set { this.titleBuyCamouflageProperty.Value = value; } }

    private readonly Property<bool> isLockedProperty = new Property<bool>();
	public bool IsLocked { get { return this.isLockedProperty.Value; } set { this.isLockedProperty.Value = value; } }

	private readonly Property<bool> isShowTutorialButtonViewProperty = new Property<bool>();
	public bool IsShowTutorialButtonView { get { return this.isShowTutorialButtonViewProperty.Value; } set { this.isShowTutorialButtonViewProperty.Value = value; } }

	private readonly Property<string> lockedTextProperty = new Property<string>();
	public string LockedText { get { return this.lockedTextProperty.Value; } set { this.lockedTextProperty.Value = value; } }

	private readonly Property<float> lockedExpSliderProperty = new Property<float>();
	public float LockedExpSlider { get { return this.lockedExpSliderProperty.Value; } set { this.lockedExpSliderProperty.Value = value; } }

	private readonly Property<string> lockedExpTextProperty = new Property<string>();
	public string LockedExpText { get { return this.lockedExpTextProperty.Value; } set { this.lockedExpTextProperty.Value = value; } }

	private readonly Property<Sprite> lockedChevronSpriteProperty = new Property<Sprite>();
	public Sprite LockedChevronSprite { get { return this.lockedChevronSpriteProperty.Value; } set { this.lockedChevronSpriteProperty.Value = value; } }

	private readonly Property<string> camouflageBonusesTextProperty = new Property<string>();
	public string CamouflageBonusesText { get { return this.camouflageBonusesTextProperty.Value; } set { this.camouflageBonusesTextProperty.Value = value; } }

	private readonly Collection<ButtonBuyDataLobby> itemsButtonBuy = new Collection<ButtonBuyDataLobby>();
	public Collection<ButtonBuyDataLobby> ItemsButtonBuy { get { return this.itemsButtonBuy; } }

	/// <summary>
	/// AddItemButtonBuyCam rebuilds this list so that it holds exactly one button.
	/// </summary>
	private readonly Collection<ButtonBuyCamData> itemsButtonBuyCam = new Collection<ButtonBuyCamData>();
	public Collection<ButtonBuyCamData> ItemsButtonBuyCam { get { return this.itemsButtonBuyCam; } }

	private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();
	public Collection<SubMenuContextData> ItemsSubMenu { get { return this.itemsSubMenu; } }

	/// <summary>
	/// The Show* methods fill this list. Each method adds one row per armor characteristic, and
	/// some also add a trailing camouflage row.
	/// </summary>
	private readonly Collection<CharacterData> itemsCharactersArmor = new Collection<CharacterData>();
	public Collection<CharacterData> ItemsCharactersArmor { get { return this.itemsCharactersArmor; } }

	/// <summary>
	/// Holds one pip per battle. A white pip marks a battle still left, and an inactive-black pip
	/// marks one already used.
	/// </summary>
	private readonly Collection<ItemCountLeftCamData> itemsCountLeftCam = new Collection<ItemCountLeftCamData>();
	public Collection<ItemCountLeftCamData> ItemsCountLeftCam { get { return this.itemsCountLeftCam; } }

	/// <summary>
	/// Decides whether a stat row's count is drawn green. It is true only for health or invis
	/// upgrades, and only when the camouflage has a matching Health or Inviz entry whose value is
	/// above zero.
	/// </summary>
	private bool IsCamouaflageAddFactor(UpgradeTypes upgradeType,CamouflageViewData camouflage)
	{
		// Every other upgrade type, and a missing camouflage, short-circuits to false before the
		// value list is searched.
		if ((upgradeType != UpgradeTypes.health && upgradeType != UpgradeTypes.invis) || camouflage == null)
			return false;
		ValuesCamouflageViewData valueCam = null;
		if (upgradeType == UpgradeTypes.health)
			valueCam = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Health);
		if (upgradeType == UpgradeTypes.invis)
			valueCam = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
		if (valueCam == null)
			return false;
		// A matching entry with value 0 or less still counts as no bonus.
		return valueCam.value > 0f;
	}

	/// <summary>
	/// Builds one stat row per armor characteristic, then adds one green summary row when a
	/// camouflage is given. The rows show the raw modified values, and no camouflage bonus is
	/// applied to the numbers.
	/// </summary>
	public void ShowArmorCharacters(ArmorLobbyData firstArmorCharacters, CamouflageViewData camouflage = null)
	{
		this.ItemsCharactersArmor.Clear();
		// With no values, the list stays empty and the camouflage row is also skipped.
		if (firstArmorCharacters.values == null)
			return;
		foreach (var value in firstArmorCharacters.values)
		{
			// The value is currentValue times currentModifier, and the slider is that value's
			// position between min and max. Example: value 40, modifier 1.5, min 0, max 100 gives
			// 60 and a slider of 0.6.
			this.ItemsCharactersArmor.Add(new CharacterData
            {
            	TypeCharacter = value.type,
                NameCharacter = Localization.CheckKey(value.name).ToLower(),
                Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(value.type.ToString(), string.Empty),
                IconColor = Color.white,
                CountColor = IsCamouaflageAddFactor(value.type,camouflage) ? Color.green : Color.white,
				CurrentValue = Utils.GetEquipmentUpgradeValue(value.type ,value.currentValue * value.currentModifier),
                DopValue = string.Empty,
                DopColor = Color.white,
                DopValueSlider = 0.0f,
                CurrentColor = Color.white,
				CurrentValueSlider = (value.currentValue * value.currentModifier - value.minValueUpgrade) / (value.maxValueUpgrade - value.minValueUpgrade),
				IsSlider =true,
				IsCamouflage = false
            });
		}
        // The camouflage row has no slider. It shows its bonuses as text, and each bonus type
        // missing from the camouflage becomes an empty string.
        if (camouflage != null)
        {
        	var valueCam = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Health);
        	var valueInv = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
        	var valuePoints = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Points);
			// Percent bonuses are scaled by 100 and truncated to int, so 0.157 becomes "+15% ...".
			// The invisibility bonus is printed unscaled, as seconds, so a value of 3 gives "+3
			// SEC ...".
			this.ItemsCharactersArmor.Add(new CharacterData
            {
                NameCharacter = Localization.CheckKey(camouflage.nameCamouflage).ToLower(),
                IconColor = Color.green,
                CountColor = Color.green,
				CurrentValue = string.Format(""),
                DopValue = string.Format(""),
                DopColor = Color.white,
                DopValueSlider = 0.0f,
                CurrentColor = Color.white,
				CurrentValueSlider = 0.0f,
				IsSlider =false,
				IsCamouflage = true,
				CamouflagePointsFactorText = valuePoints != null ? string.Format("+{0}% {1}", (int)(valuePoints.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
				CamouflageInvisibleTimeText = valueInv != null ? string.Format("+{0} {1} {2}", valueInv.value, Localization.CheckKey("TK_SEC_NAME").ToUpper(), Localization.CheckKey("TK_ARMORPROPERTY_INVIZ_NAME").ToUpper()) : string.Empty,
				CamouflageHealthFactorText = valueCam != null ? string.Format("+{0}% {1}", (int)(valueCam.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_HEALTH_NAME").ToUpper()) : string.Empty,
				CamouflageDamageFactorText = string.Empty,
				CamouflageLocatorTimeText = string.Empty,
				CamouflageMoneyFactorText = string.Empty
            });
        }
	}

	/// <summary>
	/// Builds rows comparing two armors. The names, icons and values come from the second armor,
	/// and the differences are measured against the first.
	/// </summary>
	public void ShowArmorComparsionCharacters(ArmorLobbyData firstArmorCharacters, ArmorLobbyData secondArmornCharacters, CamouflageViewData camouflageFirstArmor = null)
	{
		this.ItemsCharactersArmor.Clear();
		// With no second armor, the list is left empty.
		if (secondArmornCharacters == null)
			return;
		// With no first armor, the method shows the second armor alone. The camouflage argument is
		// not passed on in this case.
		if (firstArmorCharacters == null)
		{
			ShowArmorCharacters(secondArmornCharacters);
			return;
		}
		foreach (var character in firstArmorCharacters.values)
		{
			// Matches each characteristic of the first armor to the characteristic of the same
			// type on the second armor.
			var otherCharacter = secondArmornCharacters.values.Find(f => f.type == character.type);
			var currentValue1 = character.currentValue * character.currentModifier;
			var currentValue2 = otherCharacter.currentValue * otherCharacter.currentModifier;
			var currentValueSlider = (currentValue1 - character.minValueUpgrade) / (character.maxValueUpgrade - character.minValueUpgrade);
			var currentValueSlider2 = (currentValue2 - otherCharacter.minValueUpgrade) / (otherCharacter.maxValueUpgrade - otherCharacter.minValueUpgrade);
			// The shorter bar, CurrentValueSlider, always gets the smaller of the two sliders, and
			// the longer bar, DopValueSlider, gets the larger. When the values are equal, both
			// bars get the same value and no difference text is shown.
			var compare = currentValue2 > currentValue1;
			var equal = currentValue2 == currentValue1;
			// Example with min 0 and max 100: a first value of 50 and a second of 70 give sliders
			// 0.5 and 0.7, and the difference text is "+" followed by the formatted 20, drawn
			// green. If the second value is 40 instead, the text gets no "+" prefix and is drawn
			// red.
			this.ItemsCharactersArmor.Add(new CharacterData
			{
				TypeCharacter = character.type,
				NameCharacter = Localization.CheckKey(otherCharacter.name).ToLower(),
				Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(otherCharacter.type.ToString(), string.Empty),
				IconColor = Color.white,
				CountColor = Color.white,
				CurrentValue = Utils.GetEquipmentUpgradeValue(otherCharacter.type, currentValue2),
				DopValue = equal ? string.Empty : string.Format("{0}{1}", compare ? "+" : string.Empty, Utils.GetEquipmentUpgradeValue(otherCharacter.type, currentValue2 - currentValue1)),
				DopColor = compare ? Color.green : Color.red,
				DopValueSlider = compare ? currentValueSlider2 : currentValueSlider,
				CurrentColor = Color.white,
				CurrentValueSlider =compare ? currentValueSlider : currentValueSlider2,
				IsSlider =true,
				IsCamouflage = false
			});
		}
		// The first armor's camouflage row is coloured red here, where the other views use green.
		if (camouflageFirstArmor != null)
		{
			var valueCam = camouflageFirstArmor.values.Find(f => f.type == TypeValuesCamouflage.Health);
			var valueInv = camouflageFirstArmor.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
			var valuePoints = camouflageFirstArmor.values.Find(f => f.type == TypeValuesCamouflage.Points);
			this.ItemsCharactersArmor.Add(new CharacterData
			{
				NameCharacter = Localization.CheckKey(camouflageFirstArmor.nameCamouflage).ToLower(),
				IconColor = Color.red,
				CountColor = Color.red,
				CurrentValue = string.Format(""),
				DopValue = string.Format(""),
				DopColor = Color.white,
				DopValueSlider = 0.0f,
				CurrentColor = Color.white,
				CurrentValueSlider = 0.0f,
				IsSlider =false,
				IsCamouflage = true,
				CamouflagePointsFactorText = valuePoints != null ? string.Format("+{0}% {1}", (int)(valuePoints.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
				CamouflageInvisibleTimeText = valueInv != null ? string.Format("+{0} {1} {2}", valueInv.value, Localization.CheckKey("TK_SEC_NAME").ToUpper(), Localization.CheckKey("TK_ARMORPROPERTY_INVIZ_NAME").ToUpper()) : string.Empty,
				CamouflageHealthFactorText = valueCam != null ? string.Format("+{0}% {1}", (int)(valueCam.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_HEALTH_NAME").ToUpper()) : string.Empty,
				CamouflageDamageFactorText = string.Empty,
				CamouflageLocatorTimeText = string.Empty,
				CamouflageMoneyFactorText = string.Empty
			});
		}
	}

	/// <summary>
	/// Shows an armor with the camouflage's bonuses added into the health and invis rows. Base
	/// values here use currentValue alone, without currentModifier.
	/// </summary>
	public void ShowArmorCharactersCamouflage(ArmorLobbyData armor, CamouflageViewData camouflage)
	{
		this.ItemsCharactersArmor.Clear();
		// Returns early on missing values or a missing camouflage, which leaves the list empty.
		if (armor.values == null)
			return;
		if (camouflage == null)
			return;
		foreach (var value in armor.values)
		{
			this.ItemsCharactersArmor.Add(new CharacterData
			{
				TypeCharacter = value.type,
				NameCharacter = Localization.CheckKey(value.name).ToLower(),
				Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(value.type.ToString(), string.Empty),
				IconColor = Color.white,
				CountColor = IsCamouaflageAddFactor(value.type,camouflage) ? Color.green : Color.white,
				CurrentValue = Utils.GetEquipmentUpgradeValue(value.type,value.currentValue),
				DopValue = string.Empty,
				DopColor = Color.white,
				DopValueSlider = 0.0f,
				CurrentColor = Color.white,
				CurrentValueSlider =  (value.currentValue - value.minValueUpgrade) / (value.maxValueUpgrade - value.minValueUpgrade),
				IsSlider = true,
				IsCamouflage = false
			});
		}
		// Looks up each bonus type once. The results feed both the summary row's text and the
		// adjustments to the health and invis rows below.
		var valueCam = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Health);
		var valueInv = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
		var valuePoints = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Points);
		// The summary row is added before the health and invis rows are adjusted, so it is always
		// present whether or not a bonus applies.
		this.ItemsCharactersArmor.Add(new CharacterData
        {
            NameCharacter = Localization.CheckKey(camouflage.nameCamouflage).ToLower(),
            IconColor = Color.green,
            CountColor = Color.green,
			CurrentValue = string.Format(""),
            DopValue = string.Format(""),
            DopColor = Color.white,
            DopValueSlider = 0.0f,
            CurrentColor = Color.white,
			CurrentValueSlider = 0.0f,
			IsSlider =false,
			IsCamouflage = true,
			CamouflagePointsFactorText =valuePoints != null ? string.Format("+{0}% {1}", (int)(valuePoints.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper()) : string.Empty,
			CamouflageInvisibleTimeText = valueInv != null ? string.Format("+{0} {1} {2}", valueInv.value, Localization.CheckKey("TK_SEC_NAME").ToUpper(), Localization.CheckKey("TK_ARMORPROPERTY_INVIZ_NAME").ToUpper()) : string.Empty,
			CamouflageHealthFactorText = valueCam != null ? string.Format("+{0}% {1}", (int)(valueCam.value * 100.0f), Localization.CheckKey("TK_CAMFACTOR_HEALTH_NAME").ToUpper()) : string.Empty,
			CamouflageDamageFactorText = string.Empty, 
			CamouflageLocatorTimeText = string.Empty,
			CamouflageMoneyFactorText = string.Empty
        });
		// Overwrites the already-added health row. The row exists whenever armor.values has a
		// health entry, because one row was added per value above.
		if (valueCam != null)
		{
			var type = UpgradeTypes.health;
			var charCamoufl = armor.values.Find(f => f.type == type);
			if (charCamoufl != null)
			{
				var currentCharCamoufl = this.ItemsCharactersArmor.Find(f => f.TypeCharacter == type);
				// Health bonus is multiplicative. Example: base 100 with value 0.2 gives 120, and
				// with min 0 and max 200 the slider becomes 0.6.
				var factorHealth = (charCamoufl.currentValue * (1.0f + valueCam.value));
				currentCharCamoufl.CurrentValue = Utils.GetEquipmentUpgradeValue(type,factorHealth);
				currentCharCamoufl.CurrentValueSlider = (factorHealth - charCamoufl.minValueUpgrade) / (charCamoufl.maxValueUpgrade - charCamoufl.minValueUpgrade);
			}
		}
		// Overwrites the invis row in the same way as the health row, but the bonus is added
		// rather than multiplied.
		if (valueInv != null)
		{
			var type = UpgradeTypes.invis;
			var charCamoufl = armor.values.Find(f => f.type == type);
			if (charCamoufl != null)
			{
				var currentCharCamoufl = this.ItemsCharactersArmor.Find(f => f.TypeCharacter == type);
				// Example: base 5 plus a bonus of 3 gives 8. With min 0 and max 10, the slider
				// becomes 0.8.
				var factorInviz = (charCamoufl.currentValue + valueInv.value);
				currentCharCamoufl.CurrentValue = Utils.GetEquipmentUpgradeValue(type,factorInviz);
				currentCharCamoufl.CurrentValueSlider = (factorInviz - charCamoufl.minValueUpgrade) / (charCamoufl.maxValueUpgrade - charCamoufl.minValueUpgrade);
			}
		}
	}

    /// <summary>
    /// Sets the title to "A vs B" when both armors are given, and otherwise to the single armor's
    /// upper-cased name. With neither armor, CurrentArmorName keeps its previous value.
    /// </summary>
    public void ShowArmor(ArmorLobbyData saveArmor, ArmorLobbyData secondArmor = null)
    {
		IsCam = false;
		if (secondArmor != null && saveArmor != null)
		{
			CurrentArmorName = string.Format("{0} vs {1}",Localization.CheckKey(saveArmor.name).ToUpper(),Localization.CheckKey(secondArmor.name).ToUpper());
			return;
		}
        // These two checks are reached only when at most one armor is non-null, so at most one of
        // them assigns.
        if (saveArmor != null)
			CurrentArmorName = Localization.CheckKey(saveArmor.name).ToUpper();
		if (secondArmor != null)
			CurrentArmorName = Localization.CheckKey(secondArmor.name).ToUpper();
    }

	/// <summary>
	/// Highlights the submenu item whose Id matches, drawing it white and marking it chosen. Every
	/// other item is marked not chosen and drawn white at 60% alpha.
	/// </summary>
	public void SetColorSubmenu(int IDItem)
	{
		foreach (var item in ItemsSubMenu)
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
	/// Rebuilds the submenu with one tab per camouflage, keeping the enumeration order.
	/// </summary>
	public void AddItemsSubMenu(IEnumerable<CamouflageViewData> camouflages)
	{
		ItemsSubMenu.Clear();
		foreach (var camouflage in camouflages)
		{
			// Id takes Count before the add, so the tabs get 0, 1, 2… in order. These are the Ids
			// that SetColorSubmenu compares against.
			ItemsSubMenu.Add(new SubMenuContextData { Id = ItemsSubMenu.Count, IdS = camouflage.idCamouflage ,Label = Localization.CheckKey(camouflage.nameCamouflage), ColorText = Color.gray, IsClose = false, IsChoose = false });
		}
	}

    /// <summary>
    /// Rebuilds the submenu with one tab per armor. Unlike the camouflage overload, it lower-cases
    /// the labels and sets TabType.
    /// </summary>
    public void AddItemsSubMenu(List<ArmorLobbyData> armors)
    {
        ItemsSubMenu.Clear();
        foreach (var armor in armors)
        {
            // idArmor must be the exact name of a SubTabType member. Enum.Parse throws otherwise.
            ItemsSubMenu.Add(new SubMenuContextData { Id = ItemsSubMenu.Count, IdS = armor.idArmor, Label = Localization.CheckKey(armor.name).ToLower(), ColorText = Color.gray, IsClose = false, IsChoose = false, TabType = (SubTabType)Enum.Parse(typeof(SubTabType),armor.idArmor) });
        }
    }

	/// <summary>
	/// Rebuilds the single camouflage buy button. The checks run in priority order: an unlock
	/// requirement, then rank, then whether the camouflage is already on the current item, then a
	/// coin price, then a real-money price. The first check that matches decides the button's
	/// state.
	/// </summary>
	public void AddItemButtonBuyCam(CamouflageViewData camouflage, CustomPlayerDataArmor currentGun, TournamentId lockTournamentId, int dayVisitNeeded = -1 ,bool isNeedUnlock = false)
    {
        ItemsButtonBuyCam.Clear();
		// Adds the one button at index 0 before any branch runs, so every SetButtonBuy call below
		// can address ItemsButtonBuyCam[0].
		this.itemsButtonBuyCam.Add(new ButtonBuyCamData());
		// A needed unlock takes precedence over everything else. If a tournament id is set, the
		// button asks for a cup; otherwise it asks for dayVisitNeeded daily visits.
		if (isNeedUnlock)
		{
			if (lockTournamentId != TournamentId.none)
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
		// A camouflage whose unlockLevel is above the player's current rank shows the rank
		// requirement, even if it is already applied or has a price.
		if (camouflage.unlockLevel > MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel())
		{
			ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.NeedRank, camouflage, 0, 1);
		    ItemsCountLeftCam.Clear();
            return;
		}
		// Only the Set state shows pips. It passes paintLeft and fills the pips from the
		// camouflage's countMax and countLeft.
		if (currentGun != null && currentGun.paint == camouflage.idCamouflage)
		{
			ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.Set, camouflage, currentGun.paintLeft, 1);
			AddItemsCountLeftCam(camouflage);
			return;
		}
		// The coin price is checked before the real-money price, so a camouflage with both shows
		// the coin option. If neither price is positive, the button keeps its default state and
		// ItemsCountLeftCam is left as it was.
		if (camouflage.priceMoney > 0)
        {
			ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.BuyCoin, camouflage, camouflage.countMax, 1);
		    ItemsCountLeftCam.Clear();
            return;
        }
		if (camouflage.priceReal > 0)
        {
			ItemsButtonBuyCam[0].SetButtonBuy(TypeStateButtonBuy.BuyDonate, camouflage, camouflage.countMax, 1);
		    ItemsCountLeftCam.Clear();
			return;
        }
    }

	/// <summary>
	/// Draws countBattles pips with the first countLeft of them white. If either count is 0 or
	/// negative, the list stays empty.
	/// </summary>
	public void AddItemsCountLeftCam(int countBattles,int countLeft)
	{
		ItemsCountLeftCam.Clear();
        if (countBattles > 0 && countLeft > 0)
        {
            // Adds every pip as inactive first, then whitens a prefix in the second loop. Example:
            // 5 battles with 2 left gives two white pips followed by three black.
            for (int i = 0; i < countBattles; i++)
            {
				ItemsCountLeftCam.Add(new ItemCountLeftCamData { ColorActive = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK) });
            }
            for (int i = 0; i < countLeft; i++)
            {
                ItemsCountLeftCam[i].ColorActive = Color.white;
            }
        }
	}

	/// <summary>
	/// Builds countMax pips from a camouflage's view data. A null camouflage leaves the list empty.
	/// </summary>
	public void AddItemsCountLeftCam(CamouflageViewData camouflage)
    {
        ItemsCountLeftCam.Clear();
		if (camouflage == null)
			return;
        for (int i = 0; i < camouflage.countMax; i++)
        {
			// Count before each add equals the loop index, so pip i is white when i is below
			// countLeft. Example: countMax 4 with countLeft 1 gives one white pip and three black.
			ItemsCountLeftCam.Add(new ItemCountLeftCamData { ColorActive = (ItemsCountLeftCam.Count < camouflage.countLeft) ? Color.white : Utils.ColorForObject(TypeColors.UNACTIVE_BLACK) });
        }
    }

    /// <summary>
    /// Works like the view-data overload, but takes the pip total from data.battles.
    /// </summary>
    public void AddItemsCountLeftCam(ArmorCamouflageModelData camouflage)
    {
        ItemsCountLeftCam.Clear();
        if (camouflage == null)
            return;
        for (int i = 0; i < camouflage.data.battles; i++)
        {
            ItemsCountLeftCam.Add(new ItemCountLeftCamData { ColorActive = (ItemsCountLeftCam.Count < camouflage.countLeft) ? Color.white : Utils.ColorForObject(TypeColors.UNACTIVE_BLACK) });
        }
    }

    /// <summary>
    /// Fills the applied-camouflage panel only when both arguments are given. Otherwise it clears
    /// the panel and shows the buy title instead.
    /// </summary>
    public void SetInfoCamuflage(CamouflagesData cam = null, CamouflageViewData camouflage = null)
    {
        ItemsCountLeftCam.Clear();
        if (cam != null && camouflage != null)
        {
            SetCamName = Localization.CheckKey(camouflage.nameCamouflage).ToLower();
            // The whole string, including the localized prefix and the battle count, is
            // lower-cased.
            LeftCamBattle = string.Format("{0} {1}", Localization.CheckKey("TK_LEFT_NAME"), Utils.GetBattlesLocalized(camouflage.countLeft, false)).ToLower();
            CamuglageIconTexture = cam.CamouflageTexture;
            CamuglageIconColor = Color.white;
			TitleBuyCamouflage = string.Empty;
			// Pips are drawn only for a camouflage marked as set. Otherwise ItemsCountLeftCam
			// stays empty after the clear at the top.
			if (camouflage.isSet)
			{
				AddItemsCountLeftCam(camouflage);
			}
        }
        else
        {
            // Color.clear together with a null texture hides the icon.
            SetCamName = string.Empty;
            LeftCamBattle = string.Empty;
            CamuglageIconTexture = null;
            CamuglageIconColor = Color.clear;
            TitleBuyCamouflage = Localization.CheckKey("TK_BUYCAMOUFLAGE_NAME");
        }
    }

    /// <summary>
    /// Works like the other SetInfoCamuflage overload but reads the name and the remaining count
    /// from model data. It never refills the pips after clearing them.
    /// </summary>
    public void SetInfoCamuflage(ArmorCamouflageModelData camData, CamouflagesData cam = null)
    {
        ItemsCountLeftCam.Clear();
        if (cam != null && camData != null)
        {
            SetCamName = Localization.CheckKey(camData.data.name).ToLower();
            LeftCamBattle = string.Format("{0} {1}", Localization.CheckKey("TK_LEFT_NAME"), Utils.GetBattlesLocalized(camData.countLeft, false)).ToLower();
            CamuglageIconTexture = cam.CamouflageTexture;
            CamuglageIconColor = Color.white;
            TitleBuyCamouflage = string.Empty;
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
}
