/*
 * Backs the lobby screen that shows the player's own profile and statistics, holding every
 * displayed value in a data-bind Property or Collection that the view reads. Callers fill it
 * through the update methods: UpdateInfoPlayer for name and clan, AddItemSubMenu and
 * SetColorSubmenu for the sub-menu, and AddItemsTableStatistic for each of the three statistic
 * tables. GoToStateTabs switches which of the four tabs (general, weapon, armor, settings) is
 * visible and highlighted. The ability fields at the end hold a locked flag, a rank string and a
 * color for each of three abilities.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;

/// <summary>
/// Lobby state context for the player's own statistics; the State override ties it to
/// StateTypeLobby.StatisticPlayerContextLobby.
/// </summary>
public class StatisticPlayerContextLobby : BaseStateContextLobby {

	#region Fields
	private readonly Property<string> namePlayerProperty = new Property<string>();
	private readonly Property<string> numberPlayerInCupWeekProperty = new Property<string>();
	private readonly Property<string> numberPlayerInCupMonthProperty = new Property<string>();
	private readonly Property<string> nameCurrentInputFieldPlayerProperty = new Property<string>();
	private readonly Property<string> shotIdPlayerProperty = new Property<string>();
	/// <summary>
	/// Backs IsIm, which UpdateInfoPlayer sets to true on every call and nothing here sets back to
	/// false.
	/// </summary>
	private readonly Property<bool> isImProperty = new Property<bool>();
	private readonly Property<string> ClanPlayerProperty = new Property<string>();
	private readonly Property<bool> isClanProperty = new Property<bool>();
	private readonly Property<Color> colorGeneralStatisticProperty = new Property<Color>();
	private readonly Property<bool> isGeneralStatisticShowProperty = new Property<bool>();
	private readonly Property<Color> colorWeaponStatisticProperty = new Property<Color>();
	private readonly Property<bool> isWeaponStatisticShowProperty = new Property<bool>();
	private readonly Property<bool> isShowButtonCopyProperty = new Property<bool>();
	private readonly Property<Color> colorArmorStatisticProperty = new Property<Color>();
	/// <summary>
	/// Kept apart from isArmorStatisticShowProperty: GoToStateTabs changes only the latter, so this
	/// flag keeps whatever a caller last set.
	/// </summary>
	private readonly Property<bool> isHaveArmorStatisticShowProperty = new Property<bool>();
	private readonly Property<bool> isArmorStatisticShowProperty = new Property<bool>();
	private readonly Property<Color> colorSettingsProfileProperty = new Property<Color>();
	private readonly Property<bool> isSettingsProfileShowProperty = new Property<bool>();

	private readonly Property<string> titleActiveBattlesProperty = new Property<string> ();
	private readonly Property<string> titlePlayerAvatarProperty = new Property<string> ();
	private readonly Property<string> titlePlayerNameProperty = new Property<string> ();
	private readonly Property<string> titlePlayerFlagProperty = new Property<string> ();
	private readonly Property<int> costChangeNameProperty = new Property<int> ();
	/// <summary>
	/// Opacity for the copied-id title; nothing here animates or resets it, so callers must drive
	/// it themselves.
	/// </summary>
	private readonly Property<float> alphaCopiedIdTitleProperty = new Property<float>();
	private readonly Property<Sprite> imageWeekCupIconProperty = new Property<Sprite>();
	private readonly Property<Sprite> imageMonthCupIconProperty = new Property<Sprite>();


	/// <summary>
	/// Sub-menu entries rebuilt by AddItemSubMenu and highlighted by SetColorSubmenu.
	/// </summary>
	private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();
	/// <summary>
	/// Exposed through ItemsCountLeftCam; no method here adds to it, so its contents come only from
	/// callers.
	/// </summary>
	private readonly Collection<ItemCountLeftCamData> itemsCountLeftCam = new Collection<ItemCountLeftCamData> ();

	#endregion

	#region Constructors
	public StatisticPlayerContextLobby() {

	}
	#endregion

	#region State implementation.
	/// <summary>
	/// Identifies this context among the lobby states; the value is fixed for the type.
	/// </summary>
	public override StateTypeLobby State {
		get {return StateTypeLobby.StatisticPlayerContextLobby;}
	}
	#endregion

	#region Properties
	public string NamePlayer
	{
		get { return this.namePlayerProperty.Value; }
		set { this.namePlayerProperty.Value = value; }
	}
	public string NumberPlayerInCupWeek
	{
		get { return this.numberPlayerInCupWeekProperty.Value; }
		set { this.numberPlayerInCupWeekProperty.Value = value; }
	}
	public string NumberPlayerInCupMonth
	{
		get { return this.numberPlayerInCupMonthProperty.Value; }
		set { this.numberPlayerInCupMonthProperty.Value = value; }
	}
	public string NameCurrentInputFieldPlayer
	{
		get { return this.nameCurrentInputFieldPlayerProperty.Value; }
		set { this.nameCurrentInputFieldPlayerProperty.Value = value; }
	}
	public string ShotIdPlayer
	{
		get { return this.shotIdPlayerProperty.Value; }
		set { this.shotIdPlayerProperty.Value = value; }
	}
	public bool IsIm
	{
		get { return this.isImProperty.Value; }
		set { this.isImProperty.Value = value; }
	}
	public string ClanPlayer
	{
		get { return this.ClanPlayerProperty.Value; }
		set { this.ClanPlayerProperty.Value = value; }
	}
	public bool IsClan
	{
		get { return this.isClanProperty.Value; }
		set { this.isClanProperty.Value = value; }
	}
	public Color ColorGeneralStatistic
	{
		get { return this.colorGeneralStatisticProperty.Value; }
		set { this.colorGeneralStatisticProperty.Value = value; }
	}
	public bool IsGeneralStatisticShow
	{
		get { return this.isGeneralStatisticShowProperty.Value; }
		set { this.isGeneralStatisticShowProperty.Value = value; }
	}
	public Color ColorWeaponStatistic
	{
		get { return this.colorWeaponStatisticProperty.Value; }
		set { this.colorWeaponStatisticProperty.Value = value; }
	}
	public bool IsWeaponStatisticShow
	{
		get { return this.isWeaponStatisticShowProperty.Value; }
		set { this.isWeaponStatisticShowProperty.Value = value; }
	}
	public bool IsShowButtonCopy
	{
		get { return this.isShowButtonCopyProperty.Value; }
		set { this.isShowButtonCopyProperty.Value = value; }
	}
	public Color ColorArmorStatistic
	{
		get { return this.colorArmorStatisticProperty.Value; }
		set { this.colorArmorStatisticProperty.Value = value; }
	}
	public bool IsHaveArmorStatisticShow
	{
		get { return this.isHaveArmorStatisticShowProperty.Value; }
		set { this.isHaveArmorStatisticShowProperty.Value = value; }
	}
	public bool IsArmorStatisticShow
	{
		get { return this.isArmorStatisticShowProperty.Value; }
		set { this.isArmorStatisticShowProperty.Value = value; }
	}
	public Color ColorSettingsProfile
	{
		get { return this.colorSettingsProfileProperty.Value; }
		set { this.colorSettingsProfileProperty.Value = value; }
	}
	public bool IsSettingsProfileShow
	{
		get { return this.isSettingsProfileShowProperty.Value; }
		set { this.isSettingsProfileShowProperty.Value = value; }
	}

	public string TitleActiveBattles {
		get {return titleActiveBattlesProperty.Value;}
		set { titleActiveBattlesProperty.Value = value;}	
	}
	public string TitlePlayerAvatar {
		get {return titlePlayerAvatarProperty.Value;}
		set { titlePlayerAvatarProperty.Value = value;}	
	}
	public string TitlePlayerName {
		get {return titlePlayerNameProperty.Value;}
		set { titlePlayerNameProperty.Value = value;}	
	}
	public string TitlePlayerFlag {
		get {return titlePlayerFlagProperty.Value;}
		set { titlePlayerFlagProperty.Value = value;}	
	}
	public int CostChangeName {
		get {return costChangeNameProperty.Value;}
		set {costChangeNameProperty.Value = value;}	
	}
	public float AlphaCopiedIdTitle {
		get {return alphaCopiedIdTitleProperty.Value;}
		set {alphaCopiedIdTitleProperty.Value = value;}	
	}
	public Sprite ImageWeekCupIcon {
		get {return imageWeekCupIconProperty.Value;}
		set {imageWeekCupIconProperty.Value = value;}
	}

	public Sprite ImageMonthCupIcon {
		get {return imageMonthCupIconProperty.Value;}
		set {imageMonthCupIconProperty.Value = value;}
	}



	/// <summary>
	/// The getter returns the same collection instance every time, so callers change its contents
	/// rather than replacing it.
	/// </summary>
	public Collection<SubMenuContextData> ItemsSubMenu
	{
		get { return itemsSubMenu;}
	}
	public Collection<ItemCountLeftCamData> ItemsCountLeftCam
	{
		get { return itemsCountLeftCam;}
	}

	#endregion
	#region Methods

	#endregion

	#region TabsStateMetods

	/// <summary>
	/// Switches the visible tab by first dimming and hiding all four, then brightening and showing
	/// only the one asked for. For example, weapon leaves IsWeaponStatisticShow true with
	/// ColorWeaponStatistic white, while general, settings and armor stay hidden at the
	/// WHITE_ALFA60 color. A state that matches no case leaves all four hidden and dimmed.
	/// </summary>
	public void GoToStateTabs(StateTabsSettingWindow state) {
		// One dimmed color shared by every inactive tab, read once per call.
		Color colorOff = Utils.ColorForObject (TypeColors.WHITE_ALFA60);

		ColorGeneralStatistic = colorOff;
		ColorSettingsProfile = colorOff;
		ColorWeaponStatistic = colorOff;
		ColorArmorStatistic = colorOff;

		IsGeneralStatisticShow = false;
		IsSettingsProfileShow = false;
		IsWeaponStatisticShow = false;
		IsArmorStatisticShow = false;

		// Reached only after the reset above, so at most one tab ends up shown.
		switch (state) {
		case StateTabsSettingWindow.general :
			IsGeneralStatisticShow = true;
			ColorGeneralStatistic = Color.white;
			break;

		case StateTabsSettingWindow.weapon :
			IsWeaponStatisticShow = true;
			ColorWeaponStatistic = Color.white;
			break;

		case StateTabsSettingWindow.settings :
			IsSettingsProfileShow = true;
			ColorSettingsProfile = Color.white;
			break;
		case StateTabsSettingWindow.armor:
			IsArmorStatisticShow = true;
			ColorArmorStatistic = Color.white;
			break;
		}
	}
	#endregion
	/// <summary>
	/// Replaces the sub-menu with one entry per tab in the list, in list order. Each entry starts
	/// gray, not closed and not chosen, and its label is lower-cased with the current culture's
	/// rules. A null list or a null nameTab throws before the loop finishes, and any entries added
	/// up to that point remain.
	/// </summary>
	public void AddItemSubMenu(List<TabsSubMenu> listTabSubMenu) {
		
		// Clearing first keeps a second call from adding a duplicate of every tab.
		ItemsSubMenu.Clear ();

		foreach (var item in listTabSubMenu) {
			itemsSubMenu.Add(
				new SubMenuContextData { 
					Id = item.idTab,
					IdS = item.idContainer,
					Label = item.nameTab.ToLower(),
					ColorText = Color.gray,
					IsClose = false,
					IsChoose = false}
			);
		}
	}

	/// <summary>
	/// Marks the entry whose Id equals IDItem as chosen and white, and resets all others to not
	/// chosen at WHITE_ALFA60. If no Id matches, every entry ends up unchosen and dimmed; if
	/// several share the Id, all of them are chosen. RangPlayer is not read.
	/// </summary>
	public void SetColorSubmenu(int IDItem, int RangPlayer) {

		foreach (var item in ItemsSubMenu) {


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
	/// Refills the given bound table from the list, so one method serves the general, weapon and
	/// armor tables alike.
	/// </summary>
	public void AddItemsTableStatistic(List<NoSpecialContextTextData> listItemsStatistic, Collection<NoSpecialContextTextData> Items) {

		// Clears the target so the table shows only this list, never rows left from an earlier
		// call.
		Items.Clear ();

		foreach (var item in listItemsStatistic) {
			// Sets the color on the caller's own objects, so items in listItemsStatistic are
			// changed as well as added.
			item.Color = Utils.ColorForObject (TypeColors.WHITE_ALFA60);
			Items.Add (item);
		}
	}

	public void UpdateNamePlayer(string name)
	{
		NamePlayer = name;
	}

	/// <summary>
	/// Sets name and clan flag together and always marks IsIm as true.
	/// </summary>
	public void UpdateInfoPlayer(bool isClan,string name, string clan)
	{
		UpdateNamePlayer (name);
		IsClan = isClan;
		// When isClan is false, ClanPlayer is left as it was, so a clan name from an earlier call
		// can remain set while IsClan is false.
		if (IsClan) {
			ClanPlayer = clan;
		}
		IsIm = true;
	}

	/// <summary>
	/// Plain bindable flag; nothing in this class reads or writes it.
	/// </summary>
	public bool IsShowWipePanel
	{
		get { return this.isShowWipePanelProperty.Value; }
		set { this.isShowWipePanelProperty.Value = value; }
	}
	private readonly Property<bool> isShowWipePanelProperty = new Property<bool>();

	/// <summary>
	/// Three separate tables, one for each statistic tab, each filled through
	/// AddItemsTableStatistic.
	/// </summary>
	private readonly Collection<NoSpecialContextTextData> itemsTableGeneralPlayerStatistic = new Collection<NoSpecialContextTextData>();
	private readonly Collection<NoSpecialContextTextData> itemsTableWeaponStatistic = new Collection<NoSpecialContextTextData> ();
	private readonly Collection<NoSpecialContextTextData> itemsTableArmorStatistic = new Collection<NoSpecialContextTextData>();

	public Collection<NoSpecialContextTextData> ItemsTableGeneralPlayerStatistic {
		get{ return itemsTableGeneralPlayerStatistic; }
	}

	public Collection<NoSpecialContextTextData> ItemsTableWeaponStatistic {
		get{ return itemsTableWeaponStatistic; }
	}

	public Collection<NoSpecialContextTextData> ItemsTableArmorStatistic {
		get{ return itemsTableArmorStatistic; }
	}

	// abilitys
	public bool IsShowAbilityGranadeLocked {
		// Each of the three abilities below has a locked flag, a rank string and a color, and all
		// are set only by outside callers.
		get { return this.isShowAbilityGranadeLockedProperty.Value; }
		set { this.isShowAbilityGranadeLockedProperty.Value = value; }
	}
	private readonly Property<bool> isShowAbilityGranadeLockedProperty = new Property<bool>();


	/// <summary>
	/// Stored as text, so any formatting of the rank is done before it is assigned.
	/// </summary>
	public string AbilityGranadeRank {
		get { return this.abilityGranadeRankProperty.Value; }
		set { this.abilityGranadeRankProperty.Value = value; }
	}
	private readonly Property<string> abilityGranadeRankProperty = new Property<string>();

	/// <summary>
	/// Plain color value with no default assigned here, so it holds the default Color until a
	/// caller sets it.
	/// </summary>
	public Color AbilityGranadeColor {
		get { return this.abilityGranadeColorProperty.Value; }
		set { this.abilityGranadeColorProperty.Value = value; }
	}
	private readonly Property<Color> abilityGranadeColorProperty = new Property<Color>();

	public bool IsShowAbilityNVLocked {
		get { return this.isShowAbilityNVLockedProperty.Value; }
		set { this.isShowAbilityNVLockedProperty.Value = value; }
	}
	private readonly Property<bool> isShowAbilityNVLockedProperty = new Property<bool>();


	public string AbilityNVRank {
		get { return this.abilityNVRankProperty.Value; }
		set { this.abilityNVRankProperty.Value = value; }
	}
	private readonly Property<string> abilityNVRankProperty = new Property<string>();

	public Color AbilityNVColor {
		get { return this.abilityNVColorProperty.Value; }
		set { this.abilityNVColorProperty.Value = value; }
	}
	private readonly Property<Color> abilityNVColorProperty = new Property<Color>();

	public bool IsShowAbilityCOPLocked {
		get { return this.isShowAbilityCOPLockedProperty.Value; }
		set { this.isShowAbilityCOPLockedProperty.Value = value; }
	}
	private readonly Property<bool> isShowAbilityCOPLockedProperty = new Property<bool>();


	public string AbilityCOPRank {
		get { return this.abilityCOPRankProperty.Value; }
		set { this.abilityCOPRankProperty.Value = value; }
	}
	private readonly Property<string> abilityCOPRankProperty = new Property<string>();

	public Color AbilityCOPColor {
		get { return this.abilityCOPColorProperty.Value; }
		set { this.abilityCOPColorProperty.Value = value; }
	}
	private readonly Property<Color> abilityCOPColorProperty = new Property<Color>();
}
