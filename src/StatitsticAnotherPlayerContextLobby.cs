/*
 * Backs the lobby screen that shows another player's profile, holding name, clan, rank, avatar,
 * camouflage and statistic tables in data-bind Properties and Collections for the view. It follows
 * the same pattern as the own-profile context: AddItemSubMenu and SetColorSubmenu fill and
 * highlight the sub-menu, AddItemsTableStatistic refills any of the three statistic tables, and
 * GoToStateTabs shows one of the three tabs. There is no settings tab here. SetInfoCamuflage sets
 * the camouflage name, color and texture in one call.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;

/// <summary>
/// Lobby state context for viewing another player's statistics; the State override ties it to
/// StateTypeLobby.StatitsticAnotherPlayerContextLobby.
/// </summary>
public class StatitsticAnotherPlayerContextLobby : BaseStateContextLobby {

	#region Fields
	private readonly Property<string> namePlayerProperty = new Property<string>();
	private readonly Property<string> numberPlayerInCupWeekProperty = new Property<string>();
	private readonly Property<string> numberPlayerInCupMonthProperty = new Property<string>();
	private readonly Property<string> shotIdPlayerProperty = new Property<string>();
	private readonly Property<string> ClanPlayerProperty = new Property<string>();
	private readonly Property<bool> isClanProperty = new Property<bool>();
	/// <summary>
	/// Color for the invite button; no method here changes it, so callers set it directly.
	/// </summary>
	private readonly Property<Color> colorButtonInviteProperty = new Property<Color>();
	private readonly Property<Color> colorGeneralStatisticProperty = new Property<Color>();
	private readonly Property<bool> isGeneralStatisticShowProperty = new Property<bool>();
	private readonly Property<Color> colorWeaponStatisticProperty = new Property<Color>();
	private readonly Property<bool> isWeaponStatisticShowProperty = new Property<bool>();
	private readonly Property<Color> colorArmorStatisticProperty = new Property<Color>();
	/// <summary>
	/// Separate from isArmorStatisticShowProperty, and GoToStateTabs never touches it.
	/// </summary>
	private readonly Property<bool> isHaveArmorStatisticShowProperty = new Property<bool>();
	private readonly Property<bool> isArmorStatisticShowProperty = new Property<bool>();

	/// <summary>
	/// Rank and rating numbers are stored as given; no range is checked here.
	/// </summary>
	private readonly Property<int> playerRangLevelProperty = new Property<int> ();
	private readonly Property<int> playerTechRatingProperty = new Property<int> ();
	private readonly Property<Sprite> playerSquadIconProperty = new Property<Sprite> ();
	private readonly Property<Sprite> playerAvatarIconProperty = new Property<Sprite> ();
	private readonly Property<Sprite> playerRangIconProperty = new Property<Sprite> ();
	/// <summary>
	/// Float rank progress, kept apart from the text held in playerRankExperienceProperty, which is
	/// set on its own.
	/// </summary>
	private readonly Property<float> playerRangPointProperty = new Property<float> ();
	private readonly Property<string> playerRankExperienceProperty = new Property<string> ();
	private readonly Property<string> setCamNameProperty = new Property<string>();
	/// <summary>
	/// Camouflage texture, color and name are written together by SetInfoCamuflage.
	/// </summary>
	private readonly Property<Texture2D> camuglageIconTextureProperty = new Property<Texture2D>();
	private readonly Property<Color> camuglageIconColorProperty = new Property<Color>();	
	private readonly Property<float> alphaCopiedIdTitleProperty = new Property<float>();

	/// <summary>
	/// Sub-menu entries rebuilt by AddItemSubMenu, which also copies each tab's TabType.
	/// </summary>
	private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();

	/// <summary>
	/// One bound table for each statistic tab; each collection instance is fixed and only its
	/// contents change.
	/// </summary>
	private readonly Collection<NoSpecialContextTextData> itemsTableGeneralPlayerStatistic = new Collection<NoSpecialContextTextData>();
	private readonly Collection<NoSpecialContextTextData> itemsTableWeaponStatistic = new Collection<NoSpecialContextTextData> ();
	private readonly Collection<NoSpecialContextTextData> itemsTableArmorStatistic = new Collection<NoSpecialContextTextData>();
	#endregion

	#region Constructors
	public StatitsticAnotherPlayerContextLobby() {

	}
	#endregion

	#region State implementation.
	/// <summary>
	/// Identifies this context among the lobby states; the value is fixed for the type.
	/// </summary>
	public override StateTypeLobby State {
		get {return StateTypeLobby.StatitsticAnotherPlayerContextLobby;}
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
	public string ShotIdPlayer
	{
		get { return this.shotIdPlayerProperty.Value; }
		set { this.shotIdPlayerProperty.Value = value; }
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
	public Color ColorButtonInvite
	{
		get { return this.colorButtonInviteProperty.Value; }
		set { this.colorButtonInviteProperty.Value = value; }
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

	public int PlayerRangLevel {
		get {return playerRangLevelProperty.Value;}
		set { playerRangLevelProperty.Value = value;}	
	}
	public int PlayerTechRating {
		get {return playerTechRatingProperty.Value;}
		set { playerTechRatingProperty.Value = value;}	
	}

	public Sprite PlayerSquadIcon {
		get {return playerSquadIconProperty.Value;}
		set { playerSquadIconProperty.Value = value;}
	}

	public Sprite PlayerAvatarIcon {
		get {return playerAvatarIconProperty.Value;}
		set { playerAvatarIconProperty.Value = value;}
	}

	public Sprite PlayerRangIcon {
		get {return playerRangIconProperty.Value;}
		set { playerRangIconProperty.Value = value;}
	}

	/// <summary>
	/// Float progress value for the rank; it is stored unchanged, so any scaling is done by the
	/// caller.
	/// </summary>
	public float PlayerRangPoint {
		get {return playerRangPointProperty.Value;}
		set { playerRangPointProperty.Value = value;}
	}
	public string PlayerRankExperience {
		get {return playerRankExperienceProperty.Value;}
		set { playerRankExperienceProperty.Value = value;}
	}
	public string SetCamName
	{
		get { return this.setCamNameProperty.Value; }
		set { this.setCamNameProperty.Value = value; }
	}
	public Texture2D CamuglageIconTexture
	{
		get { return this.camuglageIconTextureProperty.Value; }
		set { this.camuglageIconTextureProperty.Value = value; }
	}
	public Color CamuglageIconColor
	{
		get { return this.camuglageIconColorProperty.Value; }
		set { this.camuglageIconColorProperty.Value = value; }
	}
	public float AlphaCopiedIdTitle {
		get {return alphaCopiedIdTitleProperty.Value;}
		set {alphaCopiedIdTitleProperty.Value = value;}	
	}



	public Collection<SubMenuContextData> ItemsSubMenu
	{
		get { return itemsSubMenu;}
	}

	public Collection<NoSpecialContextTextData> ItemsTableGeneralPlayerStatistic {
		get{ return itemsTableGeneralPlayerStatistic; }
	}

	public Collection<NoSpecialContextTextData> ItemsTableWeaponStatistic {
		get{ return itemsTableWeaponStatistic; }
	}

	public Collection<NoSpecialContextTextData> ItemsTableArmorStatistic {
		get{ return itemsTableArmorStatistic; }
	}
		
	#endregion
	#region Methods

	#endregion

	#region TabsStateMetods

	/// <summary>
	/// Resets the general, weapon and armor tabs to hidden and dimmed, then shows and whitens the
	/// requested one. A state with no case here, such as settings, leaves all three hidden.
	/// </summary>
	public void GoToStateTabs(StateTabsSettingWindow state) {
		Color colorOff = Utils.ColorForObject (TypeColors.WHITE_ALFA60);

		ColorGeneralStatistic = colorOff;
		ColorWeaponStatistic = colorOff;
		ColorArmorStatistic = colorOff;

		IsGeneralStatisticShow = false;
		IsWeaponStatisticShow = false;
		IsArmorStatisticShow = false;

		// Only three cases exist, matching the three tabs this context holds.
		switch (state) {
		case StateTabsSettingWindow.general :
			IsGeneralStatisticShow = true;
			ColorGeneralStatistic = Color.white;
			break;

		case StateTabsSettingWindow.weapon :
			IsWeaponStatisticShow = true;
			ColorWeaponStatistic = Color.white;
			break;

		case StateTabsSettingWindow.armor :
			IsArmorStatisticShow = true;
			ColorArmorStatistic = Color.white;
			break;
		}
	}
	#endregion
	/// <summary>
	/// Rebuilds the sub-menu in list order, each entry gray, unchosen and not closed, with a
	/// lower-cased label. Unlike the own-profile version it also carries TabType. A null nameTab
	/// throws partway through, and the entries added so far remain.
	/// </summary>
	public void AddItemSubMenu(List<TabsSubMenu> listTabSubMenu) {

		ItemsSubMenu.Clear ();

		foreach (var item in listTabSubMenu) {
			itemsSubMenu.Add(
				new SubMenuContextData { 
					Id = item.idTab,
					IdS = item.idContainer,
					Label = item.nameTab.ToLower(),
					ColorText = Color.gray,
					IsClose = false,
					IsChoose = false,
					TabType = item.TabType}
			);
		}
	}

	/// <summary>
	/// Chooses and whitens every entry whose Id equals IDItem and dims the rest to WHITE_ALFA60.
	/// With no match, none are chosen. RangPlayer is not read.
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
	/// Clears the target table and refills it from the list, recoloring the caller's item objects
	/// to WHITE_ALFA60 as they are added.
	/// </summary>
	public void AddItemsTableStatistic(List<NoSpecialContextTextData> listItemsStatistic, Collection<NoSpecialContextTextData> Items) {

		Items.Clear ();

		foreach (var item in listItemsStatistic) {
			item.Color = Utils.ColorForObject (TypeColors.WHITE_ALFA60);
			Items.Add (item);
		}
	}

	/// <summary>
	/// Sets name, tint and texture as one group, so the three camouflage values always come from a
	/// single call.
	/// </summary>
	public void SetInfoCamuflage(string name, Color color, Texture2D texture) {

		SetCamName = name;
		CamuglageIconColor = color;
		CamuglageIconTexture = texture;
	}

}
