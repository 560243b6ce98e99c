/*
 * Runs a lobby window that shows another player's profile header, general totals, per-weapon and
 * per-armor statistics and camouflage info, writing every value into one shared
 * StatitsticAnotherPlayerContextLobby context. OpenStatitsticAnotherPlayerWindow must run first,
 * because it caches the environment services and the context that every other method reads, stores
 * the player data, picks the active weapon and armor, fills the header and shows the general tab.
 * The weapon and armor tabs are built when first clicked, into a single tab list shared by both
 * kinds. Swipes, arrow buttons and tab taps then move through that list with wrap-around. The
 * squad name and emblem arrive later through a one-shot ActionShowAnotherSquad subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;


/// <summary>
/// Unity calls OnEnable, OnDisable and OnDestroy on this component, and those callbacks decide
/// whether the selection state survives the window being hidden.
/// </summary>
public class StatitsticAnotherPlayerContextController : MonoBehaviour
{
	/// <summary>
	/// Centers the weapon tab strip; SetTabSubMenuWeapon uses it only while the weapon tab is
	/// shown.
	/// </summary>
	public SetCenterPositionSubMenu PanelSubMenu;
	/// <summary>
	/// Centers the armor tab strip; SetTabSubMenuWeapon uses it only while the armor tab is shown.
	/// </summary>
	public SetCenterPositionSubMenu PanelSubMenuArmor;
	/// <summary>
	/// OnEnable clears this flag each time the window is shown; only if something sets it to true
	/// before the next disable does OnDisable drop the active items and tabs.
	/// </summary>
	public bool IsCloseWindow;

	/// <summary>
	/// Kept with _anotherPlayer so OpenLastStatisticAnotherPlayerWindow can reopen the same player.
	/// </summary>
	string _uuidPlayer = string.Empty;
	AnotherPlayerData _anotherPlayer = null;

	/// <summary>
	/// Cleared and refilled on every general-tab build.
	/// </summary>
	List<NoSpecialContextTextData> _generalPlayerStatisticsList = new List<NoSpecialContextTextData>();
	/// <summary>
	/// Rows are created once, on the first weapon build, and then overwritten in place for each
	/// weapon.
	/// </summary>
	List<NoSpecialContextTextData> _weaponStatisticsList = new List<NoSpecialContextTextData>();
	/// <summary>
	/// Rows are created once, on the first armor build, and then overwritten in place for each
	/// armor item.
	/// </summary>
	List<NoSpecialContextTextData> _armorStatisticsList = new List<NoSpecialContextTextData>();

	/// <summary>
	/// One list serves both kinds of tab: whichever of AddListTabsSubMenuWeapon or
	/// AddListTabsSubMenuArmor ran last fills it, so tab ids always refer to the kind currently
	/// shown.
	/// </summary>
	private List<TabsSubMenu> _weaponSubmenuList = new List<TabsSubMenu>();

	/// <summary>
	/// Opening replaces these with empty tabs whose idContainer is empty, which tells the Click
	/// methods to select the player's active item; OnDisable and OnDestroy set them to null.
	/// </summary>
	private TabsSubMenu _currentWeaponTab = new TabsSubMenu();
	private TabsSubMenu _currentArmorTab = new TabsSubMenu();

	/// <summary>
	/// Item currently displayed. It starts as the player's active item and changes whenever a
	/// different tab is selected.
	/// </summary>
	public AnotherPlayerDataWeapon ActiveWeapon;
	public AnotherPlayerDataArmor ActiveArmor;

	/// <summary>
	/// Set in OpenStatitsticAnotherPlayerWindow; every other method depends on it being assigned.
	/// </summary>
	StatitsticAnotherPlayerContextLobby statisticAnotherContext;
	LobbySceneManager _lobbySceneManager;
	IStaticData _staticData;
	IPlayerEntity _playerEntity;
	ISquad _squadEntity;

	/// <summary>
	/// Kept so a repeated copy can stop the running fade before starting a new one.
	/// </summary>
	Sequence _copiedIdTitleSeq;

	/// <summary>
	/// Entry point for a new player. It caches services, stores the data, picks the active items,
	/// resets the tab selection, fills the header and shows the general tab.
	/// </summary>
	public void OpenStatitsticAnotherPlayerWindow(AnotherPlayerData anotherPlayer, string fullID)
	{
		_staticData = GameEnvironment.Instance.StaticData;
		_playerEntity = GameEnvironment.Instance.Player;
		_squadEntity = GameEnvironment.Instance.Squad;

		_lobbySceneManager = LobbySceneManager.Instance;
		statisticAnotherContext = _lobbySceneManager.MainContext.StatitsticAnotherPlayerContextLobby;

		_uuidPlayer = fullID;
		_anotherPlayer = anotherPlayer;

		// Find gives null when no owned weapon matches weaponActive, and ClickWeaponStatistic then
		// does nothing.
		ActiveWeapon = anotherPlayer.weapon.Find(f => f.weaponId == anotherPlayer.weaponActive);
		// With no armor at all, the armor tab is flagged hidden and ActiveArmor stays null, so
		// ClickArmorStatistic ignores clicks.
		if (anotherPlayer.armory.Count > 0)
		{
			statisticAnotherContext.IsHaveArmorStatisticShow = true;
			ActiveArmor = anotherPlayer.armory.Find(f => f.armorId == anotherPlayer.armoryActive);
		}
		else
		{
			statisticAnotherContext.IsHaveArmorStatisticShow = false;
			ActiveArmor = null;
		}

		// Fresh tabs stop a selection left over from a previous player from being reused.
		_currentWeaponTab = new TabsSubMenu();
		_currentArmorTab = new TabsSubMenu();

		SetDefaultValues();
		// This rebuilds the general table only when the general tab is not already marked as
		// shown.
		ClickGeneralStatistic();

		// The invite button is green when the local player has a squad and gray otherwise.
		statisticAnotherContext.ColorButtonInvite = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad() ? Utils.ColorForObject(TypeColors.MONEY_GREEN) : Utils.ColorForObject(TypeColors.NORMAL_GRAY);
	}

	/// <summary>
	/// Does nothing until a player has been opened, and again after OnDestroy clears the data.
	/// </summary>
	public void OpenLastStatisticAnotherPlayerWindow()
	{
		if(_anotherPlayer != null)
		{
			OpenStatitsticAnotherPlayerWindow(_anotherPlayer, _uuidPlayer);
		}
	}

	//кнопка назад
	public void GoToLastState()
	{
		_lobbySceneManager.MainContext.GoToLastState();
	}

	/// <summary>
	/// Squad response handler. It unsubscribes first so each ShowSquad request is handled only
	/// once, then replaces the default emblem set in SetDefaultValues.
	/// </summary>
	private void SetPlayerSquadInfo(SquadLobbyData squadShow)
	{
		GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad -= SetPlayerSquadInfo;
		statisticAnotherContext.ClanPlayer = squadShow.data.name;
		statisticAnotherContext.PlayerSquadIcon = Utils.GetSquadEmblemById(squadShow.data.avatar);
	}

	/// <summary>
	/// Fills the header: name, ID, rank, avatar, experience bar, squad and tech rating.
	/// </summary>
	private void SetDefaultValues()
	{
		var tm = GameEnvironment.Instance.TournamentsModel;
		#region Level/RankSliderValue

		int lvl = _anotherPlayer.level;

		RanksBalanceData nextRank = _staticData.GetRanksDataFromLvl(lvl);

		int nextRankExperience = nextRank == null? 0 : nextRank.exp;
		int rankExperience = _anotherPlayer.pointsOnLevel;

		#endregion

		statisticAnotherContext.NamePlayer = _anotherPlayer.name;
		// Produces the localized ID label followed by the sid, all upper-cased.
		statisticAnotherContext.ShotIdPlayer = string.Format("{0}: {1}", Localization.CheckKey("TK_IDPLAYER_NAME"), _anotherPlayer.sid).ToUpper();

		statisticAnotherContext.PlayerRangLevel = lvl;
		statisticAnotherContext.PlayerRangIcon = Utils.GetRankIconByLevel(lvl, _anotherPlayer.skillRating);
		statisticAnotherContext.PlayerAvatarIcon = Utils.GetPlayerAvatarById(_anotherPlayer.avatar);
		statisticAnotherContext.PlayerSquadIcon = Utils.GetSquadEmblemById("default");

		// The slider value comes from the local player entity's formula, fed with the viewed
		// player's level and points.
		statisticAnotherContext.PlayerRangPoint = _playerEntity.GetRankSliderGUIValue(lvl, rankExperience);
		// Shows current points over the experience of the next level. For example, level 5 with
		// 1200 points shows 1200 over GetRankExp(6), with both numbers formatted by SweetMoney.
		statisticAnotherContext.PlayerRankExperience = string.Format("{0}/{1}", Utils.SweetMoney(rankExperience), Utils.SweetMoney(_staticData.GetRankExp(lvl + 1)));
		// Keeps the copied-ID label hidden until CopyPlayerIdToClipboard fades it in.
		statisticAnotherContext.AlphaCopiedIdTitle = 0;

		// A non-empty squad id is the only test for squad membership.
		statisticAnotherContext.IsClan = !string.IsNullOrEmpty(_anotherPlayer.squad);

		if (statisticAnotherContext.IsClan)
		{
			// Subscribing before ShowSquad means a response raised during that call still reaches
			// SetPlayerSquadInfo.
			GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad += SetPlayerSquadInfo;
			GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ShowSquad(_anotherPlayer.squad, false);
		}
		
		GetTechRating();
	}

	/// <summary>
	/// Adds the static rating of each owned armor and weapon, its paint and each of its upgrades,
	/// skipping ids with no static entry. For example, armor 10 plus paint 3 plus two upgrades of
	/// 2, plus a weapon of 20, gives 37.
	/// </summary>
	void GetTechRating()
	{
		int techRating = 0;

		foreach(var armor in _anotherPlayer.armory)
		{
			var armorData = _staticData.GetArmorDataFromID(armor.armorId);

			if(armorData != null)
				techRating += armorData.rating;

			var armoryCamouflaged = _staticData.GetArmoryCamouflagesFromID(armor.paint);
			if(armoryCamouflaged != null)
				techRating += armoryCamouflaged.rating;

			foreach(var upgrade in armor.upgrades)
			{
				var armorUpgrade = _staticData.GetUpgradeArmorDataFromID(upgrade);

				if(armorUpgrade != null)
					techRating += armorUpgrade.rating;
			}
		}

		foreach(var gun in _anotherPlayer.weapon)
		{
			var weaponData = _staticData.GetWeaponDataFromID(gun.weaponId);

			if(weaponData != null)
				techRating += weaponData.rating;

			var weaponCamouflaged = _staticData.GetWeaponCamouflagesFromID(gun.paint);
			if(weaponCamouflaged != null)
				techRating += weaponCamouflaged.rating;

			foreach(var upgrade in gun.upgrades)
			{
				var weaponUpgrade = _staticData.GetUpgradeWeaponDataFromID(upgrade);

				if(weaponUpgrade != null)
					techRating += weaponUpgrade.rating;
			}
		}

		statisticAnotherContext.PlayerTechRating = techRating;
	}

	#region General
	/// <summary>
	/// Sums battles, wins, kills and headshots over every owned weapon. Accuracy is computed
	/// separately for rifle-type and sniper-type weapons as hits over shots times 100, rounded; for
	/// example, 45 hits from 150 shots gives 30. A weapon found in both type lists counts toward
	/// both.
	/// </summary>
	private GeneralStatisticPlayerData GeneralStatistic()
	{
		var res = new GeneralStatisticPlayerData();

		// These static definition lists decide which owned weapons feed each accuracy value.
		var riffles = _staticData.GetWeaponDataAllFromType("rifle");
		var snipers = _staticData.GetWeaponDataAllFromType("sniper");

		var anotherPlayerData = _anotherPlayer;

		res.Name = anotherPlayerData.name;
		res.CountBattles = 0;
		res.CountWins = 0;

		float accurRiffleGoal = 0;
		float accurRiffleCurrent = 0;

		float accurSniperGoal = 0;
		float accurSniperCurrent = 0;
		res.CountKills = 0;
		res.CountHeadShots = 0;
		foreach(var gun in anotherPlayerData.weapon)
		{
			res.CountBattles += gun.battles;
			res.CountWins += gun.wins;
			res.CountKills += gun.kills;
			res.CountHeadShots += gun.killsHead;
			if(riffles.Exists(f => f.id == gun.weaponId))
			{
				accurRiffleGoal += gun.shotsGoal;
				accurRiffleCurrent += gun.shots;
			}

			if(snipers.Exists(f => f.id == gun.weaponId))
			{
				accurSniperGoal += gun.shotsGoal;
				accurSniperCurrent += gun.shots;
			}
		}

		// With no shots, accuracy is 0 instead of a division by zero.
		if(accurRiffleCurrent > 0)
			res.AccurRifle = Mathf.Round(accurRiffleGoal / accurRiffleCurrent * 100);
		else
			res.AccurRifle = 0;

		if(accurSniperCurrent > 0)
			res.AccurSniper = Mathf.Round(accurSniperGoal / accurSniperCurrent * 100);
		else
			res.AccurSniper = 0;

		return res;
	}

	/// <summary>
	/// Builds the general table from a fresh list. It needs at least six name-table entries,
	/// because rows 0 to 5 are indexed directly.
	/// </summary>
	private void AddListItemsGeneralPlayerStatistic()
	{
		var nameTables = Utils.ListTableGeneralPlayerStatistic();

		var stats = GeneralStatistic();

		_generalPlayerStatisticsList.Clear();

		for(int i = 0, iMax = nameTables.Count; i < iMax; i++)
		{
			_generalPlayerStatisticsList.Add(new NoSpecialContextTextData());
		}

		UpdateItemListStatistic(_generalPlayerStatisticsList[0], Localization.CheckKey(nameTables[0]), stats.CountBattles, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_generalPlayerStatisticsList[1], Localization.CheckKey(nameTables[1]), stats.CountWins, 0, TypeStringText.withspaces);

		UpdateItemListStatistic(_generalPlayerStatisticsList[2], Localization.CheckKey(nameTables[2]), stats.AccurRifle, 0, TypeStringText.percent);
		UpdateItemListStatistic(_generalPlayerStatisticsList[3], Localization.CheckKey(nameTables[3]), stats.AccurSniper, 0, TypeStringText.percent);


		UpdateItemListStatistic(_generalPlayerStatisticsList[4], Localization.CheckKey(nameTables[4]), stats.CountKills, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_generalPlayerStatisticsList[5], Localization.CheckKey(nameTables[5]), stats.CountHeadShots, 0, TypeStringText.withspaces);


		statisticAnotherContext.AddItemsTableStatistic(_generalPlayerStatisticsList, statisticAnotherContext.ItemsTableGeneralPlayerStatistic);
	}
	#endregion

	#region General - Weapon - Armor

	/// <summary>
	/// Sets the row title and raw value, and its display text from Utils.FormatString using the
	/// given type (spaced number or percent). Every caller passes 0 as valueDop.
	/// </summary>
	private void UpdateItemListStatistic(NoSpecialContextTextData item, string name, float value, float valueDop, TypeStringText type)
	{
		item.Title = name;
		item.IntValueText = value;

		item.AddInfoText = Utils.FormatString(value, valueDop, type);
	}

	/// <summary>
	/// Hides both 3D targets on every click, but rebuilds only when the general tab is not already
	/// shown. OnDisable and OnDestroy reset that flag so the next open rebuilds.
	/// </summary>
	public void ClickGeneralStatistic()
	{
		_lobbySceneManager.MainContext.IsShowTargetGun = false;
		_lobbySceneManager.MainContext.IsShowTargetArmor = false;

		if (statisticAnotherContext.IsGeneralStatisticShow == false)
		{
			_lobbySceneManager.ProgressIndicator.StopIndicator();

			statisticAnotherContext.GoToStateTabs(StateTabsSettingWindow.general);

			AddListItemsGeneralPlayerStatistic();
		}
	}

	#endregion

	#region  Armor
	/// <summary>
	/// Returns an empty result when the armor is not owned. CountUpgrades sums the static lvl of
	/// each known upgrade rather than counting them, so upgrades at levels 1 and 3 give 4.
	/// </summary>
	private ArmorStatisticPlayerData ArmorStatistic(string armorID)
	{
		var res = new ArmorStatisticPlayerData();

		var armorPlayer = _anotherPlayer.armory.Find( f => f.armorId == armorID);

		if(armorPlayer != null)
		{
			res.Name = armorPlayer.armorId;
			res.CountBattles = armorPlayer.battles;
			res.CountHits = armorPlayer.hits;

			int upgradesCount = 0;
			armorPlayer.upgrades.ForEach(upgradeId =>
						{
				var upgrade = GameEnvironment.Instance.StaticData.GetUpgradeArmorDataFromID(upgradeId);
				if (upgrade != null) upgradesCount += upgrade.lvl;
			});
			res.CountUpgrades = upgradesCount;
			res.Cam = armorPlayer.paint;
		}
		
		return res;
	}

	/// <summary>
	/// Fills three armor rows and pushes them to the context table.
	/// </summary>
	private void AddListItemsArmorStatistic(string armorID)
	{
		var nameTables = Utils.ListTableArmorStatistic();
		var stats = ArmorStatistic(armorID);

		if(_armorStatisticsList.Count == 0)
		{
			for(int i = 0, iMax = nameTables.Count; i < iMax; i++)
			{
				_armorStatisticsList.Add(new NoSpecialContextTextData());
			}
		}
		UpdateItemListStatistic(_armorStatisticsList[0], Localization.CheckKey (nameTables[0]), stats.CountBattles, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_armorStatisticsList[1], Localization.CheckKey (nameTables[1]), stats.CountHits, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_armorStatisticsList[2], Localization.CheckKey (nameTables[2]), stats.CountUpgrades, 0, TypeStringText.withspaces);

		statisticAnotherContext.AddItemsTableStatistic(_armorStatisticsList, statisticAnotherContext.ItemsTableArmorStatistic);

		// The extra "active armor" row goes only into the context table, not into
		// _armorStatisticsList, and only for the player's equipped armor.
		if(armorID == _anotherPlayer.armoryActive)
			statisticAnotherContext.ItemsTableArmorStatistic.Add(new NoSpecialContextTextData()
			                                                     {
			Title = Localization.CheckKey ("TK_ACTIVEARMOR_NAME"),
			Color = Color.white
		}
			                                                     );
	}
	#endregion

	#region Weapon
	/// <summary>
	/// Same approach as ArmorStatistic, plus accuracy computed as hits over shots times 100,
	/// rounded; for example, 37 of 120 gives 30.83, which rounds to 31. Zero shots gives 0.
	/// </summary>
	private WeaponStatisticPlayerData WeaponStatistic(string weaponID)
	{
		var res = new WeaponStatisticPlayerData();

		var gun = _anotherPlayer.weapon.Find(f => f.weaponId == weaponID);

		if (gun != null)
		{
			res.Name = gun.weaponId;
			res.CountBattles = gun.battles;
			res.CountKills = gun.kills;
			res.CountWins = gun.wins;
			res.CountHeadShots = gun.killsHead;

			if (gun.shots > 0)
				res.Accur = Mathf.Round((float)gun.shotsGoal / (float)gun.shots * 100f);
			else 
				res.Accur = 0;

			res.Cam = gun.paint;

			int upgradesCount = 0;
			gun.upgrades.ForEach(upgradeId =>
			                     {
				var upgrade = GameEnvironment.Instance.StaticData.GetUpgradeWeaponDataFromID(upgradeId);
				if (upgrade != null) upgradesCount += upgrade.lvl;
			});
			res.CountUpgrades = upgradesCount;
		}
		return res;
	}

	/// <summary>
	/// Fills six weapon rows and pushes them to the context table.
	/// </summary>
	private void AddListItemsWeaponStatistic(string weaponID)
	{
		var nameTables = Utils.ListTableWeaponStatistic();

		var stats = WeaponStatistic(weaponID);

		if(_weaponStatisticsList.Count == 0)
		{
			for(int i = 0, iMax = nameTables.Count; i < iMax; i++)
			{
				_weaponStatisticsList.Add(new NoSpecialContextTextData());
			}
		}

		UpdateItemListStatistic(_weaponStatisticsList[0], Localization.CheckKey (nameTables[0]), stats.CountBattles, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_weaponStatisticsList[1], Localization.CheckKey (nameTables[1]), stats.CountWins, 0, TypeStringText.withspaces);
		// Row slots and name-table indices differ on purpose: accuracy (name 4) goes into slot 2,
		// and kills and headshots (names 2 and 3) go into slots 3 and 4. The rows therefore read
		// battles, wins, accuracy, kills, headshots, upgrades.
		UpdateItemListStatistic(_weaponStatisticsList[3], Localization.CheckKey (nameTables[2]), stats.CountKills, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_weaponStatisticsList[4], Localization.CheckKey (nameTables[3]), stats.CountHeadShots, 0, TypeStringText.withspaces);
		UpdateItemListStatistic(_weaponStatisticsList[2], Localization.CheckKey (nameTables[4]), stats.Accur, 0, TypeStringText.percent);
		UpdateItemListStatistic(_weaponStatisticsList[5], Localization.CheckKey (nameTables[5]), stats.CountUpgrades, 0, TypeStringText.withspaces);

		statisticAnotherContext.AddItemsTableStatistic(_weaponStatisticsList, statisticAnotherContext.ItemsTableWeaponStatistic);

		if(weaponID == _anotherPlayer.weaponActive)
			statisticAnotherContext.ItemsTableWeaponStatistic.Add(new NoSpecialContextTextData()
			                                                      {
			Title = Localization.CheckKey ("TK_ACTIVEWEAPON_NAME"),
			Color = Color.white
		}
			                                                      );
	}
	#endregion

	/// <summary>
	/// Acts only when the player has armor and the armor tab is not already shown. It switches the
	/// tab state and targets, fills the rows, rebuilds the shared tab list with armor, selects a
	/// tab and shows the 3D model.
	/// </summary>
	public void ClickArmorStatistic()
	{
		if (ActiveArmor != null && !statisticAnotherContext.IsArmorStatisticShow)
		{
			_lobbySceneManager.ProgressIndicator.StopIndicator();

			_lobbySceneManager.StackSwipeArmor.Push(ActiveArmor.armorId);

			statisticAnotherContext.GoToStateTabs(StateTabsSettingWindow.armor);

			_lobbySceneManager.MainContext.IsShowTargetGun = false;
			_lobbySceneManager.MainContext.IsShowTargetArmor = true;

			AddListItemsArmorStatistic(ActiveArmor.armorId);

			AddListTabsSubMenuArmor();

			if (string.IsNullOrEmpty(_currentArmorTab.idContainer))
				_currentArmorTab = _weaponSubmenuList.Find(f => f.idContainer == _anotherPlayer.armoryActive);

			_lobbySceneManager.AnimationsManager.WeaponSwipeSequence.Kill(false);

			// When the chosen tab already holds ActiveArmor, this only recenters and recolors the
			// strip. SwipeDirection.None is passed through unchanged, because only DefaultNone
			// triggers direction inference.
			SelectTabSubMenuArmor(_currentArmorTab != null ? _currentArmorTab.idTab : 0, FingerGestures.SwipeDirection.None);

			_lobbySceneManager.ShowArmorModel3d(ActiveArmor.armorId, Vector3.zero);
		}
	}

	/// <summary>
	/// Weapon counterpart of ClickArmorStatistic, with the same guards, tab choice and order of
	/// steps.
	/// </summary>
	public void ClickWeaponStatistic()
	{
		if (ActiveWeapon != null && !statisticAnotherContext.IsWeaponStatisticShow)
		{
			_lobbySceneManager.ProgressIndicator.StopIndicator();

			_lobbySceneManager.StackSwipeWeapon.Push(ActiveWeapon.weaponId);

			statisticAnotherContext.GoToStateTabs(StateTabsSettingWindow.weapon);

			_lobbySceneManager.MainContext.IsShowTargetGun = true;
			_lobbySceneManager.MainContext.IsShowTargetArmor = false;

			AddListItemsWeaponStatistic(ActiveWeapon.weaponId);

			AddListTabsSubMenuWeapon();

			if (string.IsNullOrEmpty(_currentWeaponTab.idContainer))
				_currentWeaponTab = _weaponSubmenuList.Find(f => f.idContainer == _anotherPlayer.weaponActive);

			_lobbySceneManager.AnimationsManager.WeaponSwipeSequence.Kill(false);

			SelectTabSubMenuWeapon(_currentWeaponTab != null? _currentWeaponTab.idTab : 0, FingerGestures.SwipeDirection.None);

			_lobbySceneManager.ShowGunModel3d(ActiveWeapon.weaponId, Vector3.zero);
		}
	}

	/// <summary>
	/// Rebuilds the shared tab list from owned weapons that have a static definition. idTab is the
	/// position in the list, so skipped weapons leave no gaps: weapons A, B (unknown), C give tabs
	/// 0:A and 1:C.
	/// </summary>
	private void AddListTabsSubMenuWeapon()
	{
		var Weapons = _anotherPlayer.weapon;

		_weaponSubmenuList.Clear();

		foreach(var weapon in Weapons)
		{
			var w = _staticData.GetWeaponDataFromID(weapon.weaponId);

			if (w != null)
				_weaponSubmenuList.Add(new TabsSubMenu(){idTab = _weaponSubmenuList.Count, idContainer = weapon.weaponId, nameTab = Localization.CheckKey(w.name)});
		}

		statisticAnotherContext.AddItemSubMenu(_weaponSubmenuList);
	}

	/// <summary>
	/// Armor counterpart of AddListTabsSubMenuWeapon; it overwrites the same shared list.
	/// </summary>
	private void AddListTabsSubMenuArmor()
	{
		var armors = _anotherPlayer.armory;

		_weaponSubmenuList.Clear();

		foreach(var armor in armors)
		{
			var a = _staticData.GetArmorDataFromID(armor.armorId);

			if(a != null)
				_weaponSubmenuList.Add(new TabsSubMenu(){idTab = _weaponSubmenuList.Count, idContainer = armor.armorId, nameTab = Localization.CheckKey(a.name)});
		}

		statisticAnotherContext.AddItemSubMenu(_weaponSubmenuList);
	}

	/// <summary>
	/// Always recenters and recolors the strip, even when the tab is missing. It swaps the weapon
	/// only when the tab exists and holds a different weapon than the one shown.
	/// </summary>
	public void SelectTabSubMenuWeapon(int idTab, FingerGestures.SwipeDirection direction)
	{
		var tab = _weaponSubmenuList.Find(f => f.idTab == idTab);

		SetTabSubMenuWeapon(idTab);

		if (tab != null && ActiveWeapon.weaponId != tab.idContainer)
		{
			// Infers a missing direction from tab order. For example, going from tab 3 to tab 1
			// gives dif -2, so the swipe is Right; a higher or equal id gives Left.
			if(direction == FingerGestures.SwipeDirection.DefaultNone)
			{
				int dif = idTab - _currentWeaponTab.idTab;
				direction = dif < 0? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
			}

			// Receives the outgoing weapon id, so it must run before ActiveWeapon is replaced.
			_lobbySceneManager.FirstSwipeWeapon(direction, ActiveWeapon.weaponId);

			_currentWeaponTab = tab;
			ActiveWeapon = _anotherPlayer.weapon.Find(f => f.weaponId == tab.idContainer);

			_lobbySceneManager.StackSwipeWeapon.Push(ActiveWeapon.weaponId);
			AddListItemsWeaponStatistic(ActiveWeapon.weaponId);

			MonoBehaviourSingleton<SoundManager>.Instance.PlayOptionScreenSwipe();
		}
	}

	/// <summary>
	/// Armor counterpart of SelectTabSubMenuWeapon. It shares SetTabSubMenuWeapon, which picks the
	/// strip by the tab being shown.
	/// </summary>
	public void SelectTabSubMenuArmor(int idTab, FingerGestures.SwipeDirection direction)
	{
		var tab = _weaponSubmenuList.Find(f => f.idTab == idTab);

		SetTabSubMenuWeapon(idTab);

		if (tab != null && ActiveArmor.armorId != tab.idContainer)
		{
			if (direction == FingerGestures.SwipeDirection.DefaultNone)
			{
				int dif = idTab - _currentArmorTab.idTab;
				direction = dif < 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
			}

			_lobbySceneManager.FirstSwipeArmor(direction, ActiveArmor.armorId);

			_currentArmorTab = tab;
			ActiveArmor = _anotherPlayer.armory.Find(f => f.armorId == tab.idContainer);

			_lobbySceneManager.StackSwipeArmor.Push(ActiveArmor.armorId);
			AddListItemsArmorStatistic(ActiveArmor.armorId);

			MonoBehaviourSingleton<SoundManager>.Instance.PlayOptionScreenSwipe();
		}
	}

	/// <summary>
	/// Down or Right gives -1, and any other direction, including None, gives +1. The
	/// non-short-circuit | gives the same result as || here.
	/// </summary>
	private int GetMoveForSwipe(FingerGestures.SwipeDirection direction)
	{
		int move = 1;
		if(direction == FingerGestures.SwipeDirection.Down | direction == FingerGestures.SwipeDirection.Right)
		{
			move = -move;
		}

		return move;
	}

	/// <summary>
	/// Steps from ActiveWeapon's position by the swipe move and wraps around. For example, with 4
	/// weapons at index 0, a Right swipe gives -1, which wraps to 3. It expects at least one owned
	/// weapon.
	/// </summary>
	public void ShowModel(FingerGestures.SwipeDirection direction)
	{
		int move = GetMoveForSwipe(direction);


		var weaponsPlayer = _anotherPlayer.weapon;
		int count = weaponsPlayer.Count;
		int idx = 0;
		if (count > 0)
		{
			idx = 0;
			int index = weaponsPlayer.IndexOf(ActiveWeapon);

			index += move;
			if (index < 0)
				index = count - 1;
			if (index >= count)
				index = 0;

			idx = index;
		}

		// Falls back to tab 0 when the target weapon has no tab because it lacks a static
		// definition.
		var target = _weaponSubmenuList.Find(f => f.idContainer == weaponsPlayer[idx].weaponId);
		SelectTabSubMenuWeapon(target != null ? target.idTab : 0, direction);
	}

	/// <summary>
	/// Armor counterpart of ShowModel, with the same wrap-around and the same expectation of at
	/// least one item.
	/// </summary>
	public void ShowModelArmor(FingerGestures.SwipeDirection direction)
	{
		int move = GetMoveForSwipe(direction);

		var armorsPlayer = _anotherPlayer.armory;
		int count = armorsPlayer.Count;
		int idx = 0;
		if (count > 0)
		{
			int index = armorsPlayer.IndexOf(ActiveArmor);

			index += move;
			if (index < 0)
				index = count - 1;
			if (index >= count)
				index = 0;

			idx = index;
		}

		var target = _weaponSubmenuList.Find(f => f.idContainer == armorsPlayer[idx].armorId);
		SelectTabSubMenuArmor(target != null ? target.idTab : 0, direction);
	}

	/// <summary>
	/// Recenters whichever strip is visible, using the current tab count. Coloring uses the local
	/// player's rank level, not the viewed player's.
	/// </summary>
	private void SetTabSubMenuWeapon(int idTab)
	{
		if (statisticAnotherContext.IsWeaponStatisticShow)
		{
			PanelSubMenu.InitCenterPosition(idTab, _weaponSubmenuList.Count);
		}


		if(statisticAnotherContext.IsArmorStatisticShow)
		{
			PanelSubMenuArmor.InitCenterPosition(idTab, _weaponSubmenuList.Count);
		}
		statisticAnotherContext.SetColorSubmenu(idTab, _playerEntity.GetCurrentRankLevel());
	}

	/// <summary>
	/// Moves to the next or previous tab with wrap-around. With 5 tabs, next from 4 gives 0 and
	/// previous from 0 gives 4. The explicit directions skip the inference in the select methods.
	/// </summary>
	public void ChooseTabByArrow(bool isNext)
	{
		int tabIndex = 0;

		if (isNext)
		{
			if (statisticAnotherContext.IsWeaponStatisticShow)
			{
				tabIndex = (_currentWeaponTab.idTab + 1 < _weaponSubmenuList.Count ? _currentWeaponTab.idTab + 1 : 0);
				SelectTabSubMenuWeapon(tabIndex, FingerGestures.SwipeDirection.Left);
			}

			if (statisticAnotherContext.IsArmorStatisticShow)
			{
				tabIndex = (_currentArmorTab.idTab + 1 < _weaponSubmenuList.Count ? _currentArmorTab.idTab + 1 : 0);
				SelectTabSubMenuArmor(tabIndex, FingerGestures.SwipeDirection.Left);
			}
		}
		else
		{
			if (statisticAnotherContext.IsWeaponStatisticShow)
			{
				tabIndex = (_currentWeaponTab.idTab - 1 >= 0 ? _currentWeaponTab.idTab - 1 : _weaponSubmenuList.Count - 1);
				SelectTabSubMenuWeapon(tabIndex, FingerGestures.SwipeDirection.Right);
			}

			if (statisticAnotherContext.IsArmorStatisticShow)
			{
				tabIndex = (_currentArmorTab.idTab - 1 >= 0 ? _currentArmorTab.idTab - 1 : _weaponSubmenuList.Count - 1);
				SelectTabSubMenuArmor(tabIndex, FingerGestures.SwipeDirection.Right);
			}
		}
	}

	#region camuflages

	/// <summary>
	/// With no paint, it resets to the default camouflage and clears the info. With an unknown
	/// paint id, it logs an error and leaves the view as it is. Otherwise it matches the texture
	/// entry whose CamouflageType name equals paint.texture. It expects ActiveWeapon to be set.
	/// </summary>
	public void PaintGun()
	{
		var gun = ActiveWeapon;

		if (string.IsNullOrEmpty(gun.paint))
		{
			_lobbySceneManager.SetСamouflageDefault();
			statisticAnotherContext.SetInfoCamuflage(string.Empty, Color.clear, null);
			return;
		}

		var paint = _staticData.GetWeaponCamouflagesFromID(gun.paint);
		if(paint == null)
		{
			Debug.LogError("camuflages paint "+gun.paint+ "not found");
			return;
		}

		var cam = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == paint.texture);
		
		_lobbySceneManager.SetСamouflageWeapon(paint.id);
		statisticAnotherContext.SetInfoCamuflage(Localization.CheckKey(paint.name).ToLower(), Color.white, cam.CamouflageTexture);
	}

	/// <summary>
	/// Armor counterpart of PaintGun, using the armor camouflage table and ActiveArmor.
	/// </summary>
	public void PaintArmor()
	{
		var armor = ActiveArmor;
		
			if(string.IsNullOrEmpty(armor.paint))
			{
				_lobbySceneManager.SetСamouflageDefault();
				statisticAnotherContext.SetInfoCamuflage(string.Empty, Color.clear, null);
				return;
			}

		var paint = _staticData.GetArmoryCamouflagesFromID(armor.paint);
		if(paint == null)
		{
			Debug.LogError("camuflages paint "+armor.paint+ "not found");
			return;
		}

		var cam = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == paint.texture);

		_lobbySceneManager.SetСamouflageArmor(paint.id);
		statisticAnotherContext.SetInfoCamuflage(Localization.CheckKey(paint.name).ToLower(), Color.white, cam.CamouflageTexture);
	}
	
	#endregion

	/// <summary>
	/// Copies the sid and replays the label fade: 0.3 s in, a 2 s hold and 0.3 s out. A running
	/// fade is killed first so repeated taps restart it, and OnKill sets alpha back to 0 so an
	/// interrupted fade leaves nothing half-visible.
	/// </summary>
	public void CopyPlayerIdToClipboard()
	{
		UniClipboard.SetText(_anotherPlayer.sid);
		if(_copiedIdTitleSeq != null && _copiedIdTitleSeq.IsActive()) _copiedIdTitleSeq.Kill(false);
		_copiedIdTitleSeq = DOTween.Sequence();
		_copiedIdTitleSeq
			.Append(DOTween.To(() => 0f, val => statisticAnotherContext.AlphaCopiedIdTitle = val, 1f, 0.3f))
			.AppendInterval(2f)
			.Append(DOTween.To(() => 1f, val => statisticAnotherContext.AlphaCopiedIdTitle = val, 0f, 0.3f))
			.OnKill(() => statisticAnotherContext.AlphaCopiedIdTitle = 0);
	}

	void OnEnable()
	{
		IsCloseWindow = false;
	}

	/// <summary>
	/// Without IsCloseWindow the selection survives being hidden. With it, the general tab is also
	/// marked unshown so the next open rebuilds it.
	/// </summary>
	void OnDisable()
	{
		if(IsCloseWindow)
		{
			ActiveWeapon = null;
			_currentWeaponTab = null;

			ActiveArmor = null;
			_currentArmorTab = null;

			statisticAnotherContext.IsGeneralStatisticShow = false;
		}
	}

	/// <summary>
	/// Unsubscribing here stops a late squad response from reaching this destroyed component.
	/// Clearing _anotherPlayer makes OpenLastStatisticAnotherPlayerWindow do nothing afterwards.
	/// </summary>
	void OnDestroy()
	{
		GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad -= SetPlayerSquadInfo;
		_anotherPlayer = null;

		ActiveWeapon = null;
		_currentWeaponTab = null;

		ActiveArmor = null;
		_currentArmorTab = null;

		statisticAnotherContext.IsGeneralStatisticShow = false;
	}
}
