/*
 * Drives the lobby weapon screen by keeping a data-bound WeaponContextLobby in step with the lobby
 * weapon, upgrade and camouflage models, plus a buy-button data object bound through a
 * ContextHolder. One submenu is shared by two modes: a weapon list and a camouflage list for the
 * current weapon. The _isCamuflageShow flag picks which model swipes, selections and refreshes go
 * to. ActivateWeaponContextController must run before the component is enabled, because OnEnable
 * dereferences the scene manager and context it resolves. OnEnable then subscribes to model and
 * scene events whose handlers rewrite the context, and OnDisable and OnDestroy remove those
 * subscriptions.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class WeaponContextController : MonoBehaviour
{
	[Header("Panels and Controllers")] 
	public SetCenterPositionSubMenu PanelSubMenu;
	public SetActiveContainerUpgardes ContainerUpgardes;
	/// <summary>
	/// Canvas group faded in or hidden by SetActiveTransparentPanel.
	/// </summary>
	public CanvasGroup PanelCanvasGroupUpgrades;
	/// <summary>
	/// True while the submenu lists camouflages instead of weapons; always change it through
	/// SetShowCamouflage so the bound IsCam flag matches.
	/// </summary>
	private bool _isCamuflageShow;

	/// <summary>
	/// Holder whose Context is replaced with _itemButtonBuy in OnEnable, so the buy button binds to
	/// the object that SetButtonBuyGun fills.
	/// </summary>
	public ContextHolder ContextButtonBuy;

	private WeaponLobbyModel _weaponLobbyModel;
	private WeaponUpgradesModel _weaponUpgradesModel;
	private WeaponCamouflageModel _weaponCamouflageModel;

	private WeaponContextLobby _weaponContext;
	/// <summary>
	/// Created in ActivateWeaponContextController; if that has not run before OnEnable, the holder
	/// receives null and an error is logged.
	/// </summary>
	private ButtonBuyDataLobby _itemButtonBuy;

	private IStaticData _staticData;
	private IPlayerEntity _playerEntity;
	private LobbySceneManager _lobbySceneManager;

	/// <summary>
	/// Weapon-type filter state, rebuilt from the two flags below by ShowRifle and ShowSniper.
	/// </summary>
	private WeaponListState _weaponListState = WeaponListState.Both;
	private bool _isSniper = true;
	private bool _isRifle = true;

	/// <summary>
	/// Kept so a running fade can be killed before the panel is faded or hidden again.
	/// </summary>
	private Tween fadePanelCanvasGroupUpgrades;

	#region INITIALIZATION

	/// <summary>
	/// Call order matters: services and the context are resolved first because every later step
	/// dereferences _weaponContext, then defaults are applied, the upgrades panel is hidden and the
	/// weapon tab list is filled.
	/// </summary>
	public void ActivateWeaponContextController()
	{
		_itemButtonBuy = new ButtonBuyDataLobby();
		SetStartInternalEntities();
		SetStartDefaultValues();
		SetActiveUpgradesPanel(false);
		OpenWindowWeapon();
	}

	public bool GetShowCamouflage()
	{
		return _isCamuflageShow;
	}

	/// <summary>
	/// Writes both the local flag and the bound context flag so mode checks and the view agree.
	/// </summary>
	public void SetShowCamouflage(bool isShow)
	{
		_isCamuflageShow = isShow;
		_weaponContext.IsCam = isShow;
	}

	public void SetShowCamouflageButton(bool isShow)
	{
		_weaponContext.IsShowCamouflageButton = isShow;
	}

	public void SetActiveUpgradesPanel(bool isActive)
	{
		_weaponContext.SetVisiblePanelUpgrades(isActive);
	}

	/// <summary>
	/// Caches lobby singletons and models, then hides the transparent upgrades panel instantly.
	/// </summary>
	private void SetStartInternalEntities()
	{
		_staticData = GameEnvironment.Instance.StaticData;
		_playerEntity = GameEnvironment.Instance.Player;
		_lobbySceneManager = LobbySceneManager.Instance;
		_weaponContext = _lobbySceneManager.MainContext.WeaponContextLobby;
		_weaponLobbyModel = GameEnvironment.Instance.LobbyModel.WeaponLobbyModel;
		_weaponUpgradesModel = _weaponLobbyModel.WeaponUpgradesModel;
		_weaponCamouflageModel = _weaponLobbyModel.WeaponCamouflageModel;

		SetActiveTransparentPanel(false);
	}

	private void SetStartDefaultValues()
	{
		// Called only for its side effect of writing weapon ownership into the context.
		isOwnedGun();
		SetShowCamouflage(false);
		_weaponContext.TitleBuyCamouflage = Localization.CheckKey("TK_BUYCAMOUFLAGE_NAME");
	}

	/// <summary>
	/// Language-change handler: rebuilding the gun view refreshes its texts, and it is skipped when
	/// there is no current gun because ShowGunUpdate dereferences it.
	/// </summary>
	private void ChangeLanguage(SmartLocalization.LanguageManager languageManager)
	{
		if (_weaponLobbyModel.GetCurrentGun() != null)
		{
			ShowGunUpdate();
		}
	}

	/// <summary>
	/// Runs when the gun animation ends. The transparent panel appears only when showing and the
	/// gun is owned, and the upgrades model is pointed at the PoolPoint under the target gun only
	/// when showing.
	/// </summary>
	private void OnPanelUpgrades(bool IsShow)
	{
		SetActiveUpgradesPanel(IsShow);
		SetActiveTransparentPanel(isOwnedGun() && IsShow);

		var weapon = _lobbySceneManager.TargetGun.gameObject.GetComponentInChildren<PoolPoint>();

		if (IsShow)
		{
			_weaponUpgradesModel.ChangeWeapon(weapon);
		}
	}

	#endregion

	#region GUN UPDATE

	/// <summary>
	/// Not a pure query: every call also copies the model's ownership answer into the bound IsOwned
	/// flag.
	/// </summary>
	private bool isOwnedGun()
	{
		_weaponContext.IsOwned = _weaponLobbyModel.isOwnedWeapon();

		return _weaponContext.IsOwned;
	}

	/// <summary>
	/// Player-data handler, with the argument unused. In weapon mode it refreshes the buy button,
	/// ownership and gun view; in camouflage mode it repaints and sets IsOwned from the shown
	/// camouflage instead.
	/// </summary>
	private void UpdateWeaponContext(CustomPlayerDatas player = null)
	{
		if (!_isCamuflageShow)
		{
			SetButtonBuyGun(_weaponLobbyModel.GetCurrentGun());
			isOwnedGun();
			ShowGunUpdate();
		}
		else
		{
			ShowCam();
			_weaponContext.IsOwned = _weaponLobbyModel.IsOwnedCamouflage(_weaponCamouflageModel.GetCurrentShowCamouflage().idCamouflage);
		}

		TutorialLobbyManager.Instance.CheckViewButton();
	}

	/// <summary>
	/// Fills the hover preview for one stat row. For example, with CurrentValueSlider 0.5,
	/// currentValue 20 and value 5, DopValueSlider becomes 0.5 * 25 / 20 = 0.625. Rows of other
	/// types are left alone.
	/// </summary>
	private void ShowHoverUpgradeValue(float value, float currentValue, UpgradeTypes type)
	{
		CharacterData characterData = _weaponContext.ItemsCharactersGun.Find(f => f.TypeCharacter == type);

		if (characterData != null)
		{
			characterData.DopValue = "+" + Utils.GetWeaponUpgradeValue(type, value);
			characterData.DopValueSlider = characterData.CurrentValueSlider * (currentValue + value) / currentValue;
			characterData.DopColor = Color.green;
		}
	}

	/// <summary>
	/// Forwards the hover to the model; its answer returns through ActionHoverUpgrade into
	/// ShowHoverUpgradeValue.
	/// </summary>
	private void ShowHoverUpgrade(UpgradeTypes type)
	{
		_weaponLobbyModel.ShowHoverUpgrade(type);
	}

	/// <summary>
	/// Clears the preview text and bar set by ShowHoverUpgradeValue; the green colour is left as
	/// is.
	/// </summary>
	private void UnShowHoverUpgrade(UpgradeTypes type)
	{
		CharacterData characterData = _weaponContext.ItemsCharactersGun.Find(f => f.TypeCharacter == type);

		if (characterData != null)
		{
			characterData.DopValue = string.Empty;
			characterData.DopValueSlider = 0;
		}
	}

	#endregion

	#region REGISTER EVENT

	/// <summary>
	/// Paired with UnregisterEventWeaponContext and called from OnEnable, so each enable adds one
	/// set of subscriptions that OnDisable removes.
	/// </summary>
	private void RegisterEventWeaponContext()
	{
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += ChangeLanguage;

		_playerEntity.ActionUpdateData += UpdateWeaponContext;
		_lobbySceneManager.ActionEndAnimationsGun += OnPanelUpgrades;

		_lobbySceneManager.OnUpgradeHoverEnterEvent += ShowHoverUpgrade;
		_lobbySceneManager.OnUpgradeHoverExitEvent += UnShowHoverUpgrade;

		_weaponUpgradesModel.ActionErrorResult += OpenWindowError;
		_weaponUpgradesModel.ActionSetupWeaponUpgrade += ShowCharactersGun;
		_weaponUpgradesModel.ActionUpgradeStartOther += OpenWindowUpgradeStartOther;

		_weaponCamouflageModel.ActionOpenCamouflageWindow += ShowCamouflageWindow;
		_weaponCamouflageModel.ActionChangeCamouflage += SelectTabSubMenuCam;

		_weaponLobbyModel.ActionHoverUpgrade += ShowHoverUpgradeValue;
		_weaponLobbyModel.WeaponCamouflageModel.ActionBuyCamouflageOther += OpenWindowBuyCamouflageOther;
		_weaponLobbyModel.WeaponCamouflageModel.ActionBuyCamouflage += BuyCamouflage;
		_weaponLobbyModel.ActionChangeWeapon += SelectTabSubMenu;
		_weaponLobbyModel.ActionBoughtWeapon += UpdateWeaponView;

		GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications += UpdateNotificiations;

		_weaponLobbyModel.ActionRefillTabs += RefillTabSubMenu;
	}

	/// <summary>
	/// Ignores notifications for other lobby states. The Find result is dereferenced, so every
	/// listed weapon needs a submenu entry; RefillTabSubMenu fills the list before calling this.
	/// </summary>
	private void UpdateNotificiations(StateTypeLobby stateTypeLobby = StateTypeLobby.WeaponContextLobby)
	{
		if (stateTypeLobby != StateTypeLobby.WeaponContextLobby)
		{
			return;
		}

		LobbyNotificationsModel lobbyNotificationsModel = GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel;
		List<WeaponLobbyData> weapons = _weaponLobbyModel.ListWeaponIsShow();

		foreach (WeaponLobbyData weaponData in weapons)
		{
			string weaponId = weaponData.idWeapon;

			SubMenuContextData subMenuContextData = _weaponContext.ItemsSubMenu.Find(f => f.IdS == weaponId);

			int count = lobbyNotificationsModel.GetNotificationsCount(weaponId);
			subMenuContextData.IsMessage = count > 0;
			subMenuContextData.IdCountMessage = count;
		}
	}

	#endregion

	#region UNREGISTER EVENT

	/// <summary>
	/// Scene-manager events are removed unconditionally, and model events only while
	/// GameEnvironment and its LobbyModel still exist. Removing a handler that is not subscribed
	/// has no effect, so calls from both OnDisable and OnDestroy are harmless.
	/// </summary>
	private void UnregisterEventWeaponContext()
	{
		_lobbySceneManager.ActionEndAnimationsGun -= OnPanelUpgrades;
		_lobbySceneManager.OnUpgradeHoverEnterEvent -= ShowHoverUpgrade;
		_lobbySceneManager.OnUpgradeHoverExitEvent -= UnShowHoverUpgrade;

		if (GameEnvironment.HasInstance)
		{
			_playerEntity.ActionUpdateData -= UpdateWeaponContext;

			if (GameEnvironment.Instance.LobbyModel != null)
			{
				_weaponUpgradesModel.ActionErrorResult -= OpenWindowError;
				_weaponUpgradesModel.ActionSetupWeaponUpgrade -= ShowCharactersGun;
				_weaponUpgradesModel.ActionUpgradeStartOther -= OpenWindowUpgradeStartOther;
				_weaponCamouflageModel.ActionOpenCamouflageWindow -= ShowCamouflageWindow;
				_weaponCamouflageModel.ActionChangeCamouflage -= SelectTabSubMenuCam;

				_weaponLobbyModel.ActionHoverUpgrade -= ShowHoverUpgradeValue;
				_weaponLobbyModel.WeaponCamouflageModel.ActionBuyCamouflageOther -= OpenWindowBuyCamouflageOther;
				_weaponLobbyModel.WeaponCamouflageModel.ActionBuyCamouflage -= BuyCamouflage;
				_weaponLobbyModel.ActionChangeWeapon -= SelectTabSubMenu;
				_weaponLobbyModel.ActionBoughtWeapon -= UpdateWeaponView;

				GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications -= UpdateNotificiations;

				_weaponLobbyModel.ActionRefillTabs -= RefillTabSubMenu;
			}
		}
		if (SmartLocalization.LanguageManager.HasInstance)
		{
			SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;
		}
	}

	#endregion

	#region OPEN WINDOW

	/// <summary>
	/// Confirmation dialog; accepting buys the given camouflage with the flag false, while
	/// PressButtonBuyCam passes true.
	/// </summary>
	private void OpenWindowBuyCamouflageOther(string upaint)
	{
		MsgInfo.Open(Localization.CheckKey("TK_BUY_CAMOUFLAGE_TITLE"), Localization.CheckKey("TK_BUY_WEAPONCAM_DESC"), () =>
		{
			_weaponCamouflageModel.BuyCamouflage(upaint, false);
		});
	}

	/// <summary>
	/// Shows the cost as text; confirming calls ApplyStartWeaponUpgradeLater on the upgrades model.
	/// </summary>
	private void OpenWindowUpgradeStartOther(int costIntForce)
	{
		MsgUpgradeStartOther.Open(Localization.CheckKey("TK_NOTFINISHEDUPGRADE_TITLE"), Localization.CheckKey("TK_NOTFINISHEDUPGRADE_DESC"), costIntForce.ToString(), _weaponUpgradesModel.ApplyStartWeaponUpgradeLater);
	}

	/// <summary>
	/// Appends the result code to the description, e.g. result 5 gives "&lt;description&gt; №5".
	/// </summary>
	private void OpenWindowError(int result)
	{
		MsgError.Open(Localization.CheckKey("TK_ERROR_UPGRADEWEAPON_TITLE"), string.Format("{0} №{1}", Localization.CheckKey("TK_ERROR_STARTUPGRADEWEAPON_DESC"), result));
	}

	#endregion

	#region SUBMENU TABS

	/// <summary>
	/// An owned gun shows its own stats with its camouflage. Otherwise the active gun is compared
	/// with the shown one, using the active gun's camouflage, or null when there is no active gun.
	/// </summary>
	private void ShowCharactersGun(string targetId = "")
	{
		if (isOwnedGun())
		{
			WeaponLobbyData currentGun = _weaponLobbyModel.GetCurrentGun();

			_weaponContext.ShowGunCharacters(currentGun, _weaponCamouflageModel.GetCamouflageVies(currentGun.idCamouflage));
		}
		else
		{
			WeaponLobbyData activeWeapon = _weaponLobbyModel.GetActiveGun();

			_weaponContext.ShowGunsComparsionCharacters(activeWeapon, _weaponLobbyModel.GetCurrentGun(), activeWeapon != null ? _weaponCamouflageModel.GetCamouflageVies(activeWeapon.idCamouflage) : null);
		}
	}

	/// <summary>
	/// Order matters: entries are rebuilt, then lock states and notification badges are applied to
	/// those new entries.
	/// </summary>
	private void RefillTabSubMenu()
	{
		_weaponContext.AddItemsSubMenu(_weaponLobbyModel.ListWeaponIsShow());
		LockTabSubMenu(false);
		UpdateNotificiations(StateTypeLobby.WeaponContextLobby);
	}

	/// <summary>
	/// Sets each entry's closed state from the weapon list or from the camouflage views. A weapon
	/// is closed if it is locked or rank-locked; entries with no match are logged and left
	/// unchanged.
	/// </summary>
	private void LockTabSubMenu(bool isCam)
	{
		foreach (SubMenuContextData item in _weaponContext.ItemsSubMenu)
		{
			if (!isCam)
			{
				WeaponLobbyData weapon = _weaponLobbyModel.ListWeaponIsShow().Find(f => f.idWeapon == item.IdS);

				if (weapon == null)
				{
					Debug.LogErrorFormat("Weapons not exist [{0}]", item.IdS);
					continue;
				}

				item.IsClose = weapon.isLock || weapon.isRankLock;
			}
			else
			{
				CamouflageViewData camouflage = _weaponCamouflageModel.GetCamouflagesView().FirstOrDefault(f => f.idCamouflage == item.IdS);

				if (camouflage == null)
				{
					Debug.LogErrorFormat("Camouflages not exist [{0}]", item.IdS);
					continue;
				}

				item.IsClose = camouflage.isLock;
			}
		}
	}

	/// <summary>
	/// Weapon-change handler: centers and highlights the tab whose IdS matches, then redraws the
	/// gun. An unknown id is logged and nothing changes.
	/// </summary>
	private void SelectTabSubMenu(WeaponBalanceData weapon)
	{
		SubMenuContextData data = _weaponContext.ItemsSubMenu.Find(f => f.IdS == weapon.id);

		if (data == null)
		{
			Debug.LogErrorFormat("Tab menu [{0}] not found", weapon.id);
			return;
		}

		PanelSubMenu.InitCenterPosition(data.Id, _weaponContext.ItemsSubMenu.Count);
		_weaponContext.SetColorSubmenu(data.Id);
		ShowGunUpdate();
	}

	#endregion

	#region ARROWS

	/// <summary>
	/// Next maps to a left swipe and previous to a right swipe, sent to the camouflage or weapon
	/// model depending on the mode.
	/// </summary>
	public void ChooseTabByArrow(bool isNext)
	{
		FingerGestures.SwipeDirection direction = isNext ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;

		if (!_isCamuflageShow)
		{
			_weaponLobbyModel.SwipeWeapon(direction);
		}
		else
		{
			_weaponCamouflageModel.SwipeCamouflage(direction);
		}
	}

	#endregion

	#region SHOW GUN

	/// <summary>
	/// Always returns to weapon mode first. An owned gun is shown alone and its equipped camouflage
	/// drives the camouflage buy button; an unowned gun is shown next to the active gun.
	/// SetButtonBuyGun does nothing for guns the player has bought.
	/// </summary>
	private void ShowGunUpdate()
	{
		SetShowCamouflage(false);
		ShowCharactersGun();
		WeaponLobbyData currentWeapon = _weaponLobbyModel.GetCurrentGun();

		if (isOwnedGun())
		{
			_weaponContext.ShowGun(currentWeapon, null);

			var playerWeapon = _playerEntity.GetBoughtPlayerWeapon(currentWeapon.idWeapon);

			var weaponCamouflage = _staticData.GetWeaponCamouflagesFromID(currentWeapon.idCamouflage);
			var camouflageView = _weaponCamouflageModel.GetCamouflageVies(currentWeapon.idCamouflage);
			if (weaponCamouflage != null)
			{
				var currentAward = weaponCamouflage.needUnlock ? _staticData.GetAwardByUnlock(camouflageView.idCamouflage) : null;
				var currentDailyAward = weaponCamouflage.needUnlock ? _staticData.GetDailyVisitAwardDataByUnlock(weaponCamouflage.id) : null;
				var isLocked = weaponCamouflage.needUnlock && _playerEntity.IsLockedContent(camouflageView.idCamouflage);
				// NONE when no award unlocks this camouflage.
				var tournamentId = currentAward != null ? Utils.GetTournamentIdByAward(currentAward.id) : TournamentId.NONE;

				SetButtonBuyCam(camouflageView, playerWeapon, tournamentId, isLocked, currentDailyAward);
			}
		}
		else
		{
			_weaponContext.ShowGun(_weaponLobbyModel.GetActiveGun(), currentWeapon);
		}

		SetButtonBuyGun(currentWeapon);
	}

	/// <summary>
	/// Buys the currently shown gun; success returns through ActionBoughtWeapon into
	/// UpdateWeaponView.
	/// </summary>
	public void PressButtonBuy()
	{
		_weaponLobbyModel.BuyWeapon(_weaponLobbyModel.GetCurrentGun().idWeapon);
	}

	/// <summary>
	/// After a purchase, refreshes the whole view, clears the camouflage counters and fades in the
	/// transparent panel.
	/// </summary>
	private void UpdateWeaponView(string weaponId)
	{
		TutorialLobbyManager.Instance.BuyWeaponComplete();
		UpdateWeaponContext();
		_weaponContext.ItemsCountLeftCam.Clear();

		SetActiveTransparentPanel(true);
	}

	/// <summary>
	/// Only a result of 0 reveals the panel and clears the camouflage counters; any other result
	/// leaves the view as it is.
	/// </summary>
	private void SetWeaponAnswer(int result)
	{
		if (result != 0)
		{
			return;
		}

		SetActiveTransparentPanel(true);
		_weaponContext.ItemsCountLeftCam.Clear();
	}

	/// <summary>
	/// Toggles the rifle flag and resets the sniper flag, so both filters can never be off
	/// together. From Both, one press gives state Rifle and the model selects rifles; a second
	/// press gives Both and selects All. Afterwards the tab of the active gun is centered, which
	/// must not be null.
	/// </summary>
	public void ShowRifle()
	{
		_isRifle = !_isRifle;
		_isSniper = true;
		_weaponListState = _isRifle && _isSniper ? WeaponListState.Both : WeaponListState.Rifle;

		_weaponLobbyModel.SelectWeapon(_weaponListState == WeaponListState.Both ? TypeShowWeapon.All : TypeShowWeapon.Rifle);
		_weaponContext.UpdateWeaponTypeButtons(_weaponListState);

		SubMenuContextData data = _weaponContext.ItemsSubMenu.Find(f => f.IdS == _weaponLobbyModel.GetActiveGun().idWeapon);

		if (data == null)
		{
			Debug.LogErrorFormat("Tab menu [{0}] not found", _weaponLobbyModel.GetActiveGun().idWeapon);
			return;
		}

		PanelSubMenu.InitCenterPosition(data.Id, _weaponContext.ItemsSubMenu.Count);
		_weaponContext.SetColorSubmenu(data.Id);
	}

	/// <summary>
	/// Mirror of ShowRifle: from Both, one press gives Sniper; a second press returns to Both and
	/// All.
	/// </summary>
	public void ShowSniper()
	{
		_isSniper = !_isSniper;
		_isRifle = true;
		_weaponListState = _isRifle && _isSniper ? WeaponListState.Both : WeaponListState.Sniper;

		_weaponLobbyModel.SelectWeapon(_weaponListState == WeaponListState.Both ? TypeShowWeapon.All : TypeShowWeapon.Sniper);

		_weaponContext.UpdateWeaponTypeButtons(_weaponListState);

		SubMenuContextData data = _weaponContext.ItemsSubMenu.Find(f => f.IdS == _weaponLobbyModel.GetActiveGun().idWeapon);

		if (data == null)
		{
			Debug.LogErrorFormat("Tab menu [{0}] not found", _weaponLobbyModel.GetActiveGun().idWeapon);
			return;
		}

		PanelSubMenu.InitCenterPosition(data.Id, _weaponContext.ItemsSubMenu.Count);
		_weaponContext.SetColorSubmenu(data.Id);
	}

	/// <summary>
	/// Resets the filter buttons to Both, rebuilds the weapon tabs, then swipes with direction
	/// None.
	/// </summary>
	private void OpenWindowWeapon()
	{
		_weaponListState = WeaponListState.Both;
		_weaponContext.UpdateWeaponTypeButtons(_weaponListState);
		RefillTabSubMenu();
		_weaponLobbyModel.SwipeWeapon(FingerGestures.SwipeDirection.None);
	}

	/// <summary>
	/// Right gives -1; every other direction, None included, gives +1.
	/// </summary>
	private int GetMoveForSwipe(FingerGestures.SwipeDirection direction)
	{
		int variable = 1;
		if (direction == FingerGestures.SwipeDirection.Right)
		{
			variable = -variable;
		}

		return variable;
	}

	#endregion

	#region Camouflage Window

	/// <summary>
	/// The model answers through ActionOpenCamouflageWindow, which lands in ShowCamouflageWindow.
	/// </summary>
	public void OpenCamuflageWindow()
	{
		_weaponCamouflageModel.OpenCamouflage(string.Empty);
	}

	/// <summary>
	/// Switches the submenu to camouflages. The mode is set before the list is checked, so an empty
	/// list logs and returns while camouflage mode stays on. The current camouflage must have an
	/// entry, since its Find result is dereferenced.
	/// </summary>
	public void ShowCamouflageWindow(string idWeapon)
	{
		SetActiveUpgradesPanel(false);

		SetShowCamouflage(true);

		var camouflages = _weaponCamouflageModel.GetCamouflagesView();
		if (camouflages == null || camouflages.Count <= 0)
		{
			Debug.LogErrorFormat("Camouflage is null or empty");
			return;
		}

		_weaponContext.AddItemsSubMenu(camouflages);

		LockTabSubMenu(true);

		string currentCamouflageId = _weaponCamouflageModel.GetCurrentShowCamouflage().idCamouflage;
		SubMenuContextData contextSubMenu = _weaponContext.ItemsSubMenu.Find(f => f.IdS == currentCamouflageId);

		_weaponContext.SetColorSubmenu(contextSubMenu.Id);
		_weaponContext.IsOwned = _weaponLobbyModel.IsOwnedCamouflage(currentCamouflageId);
		// Cleared here; ShowCam rebuilds it from the current camouflage's bonuses.
		_weaponContext.CamouflageBonusesText = string.Format("{0}", string.Empty);

		PanelSubMenu.InitCenterPosition(contextSubMenu.Id, _weaponContext.ItemsSubMenu.Count);

		ShowCam();

		TutorialLobbyManager.Instance.ShowCamuflageWindow();
	}

	/// <summary>
	/// Returns to weapon mode: rebuilds the weapon tabs and ownership, plays the camouflage-to-shop
	/// view change for the current gun, shows its stats and restores its equipped paint.
	/// </summary>
	public void UnShowCamuflageWindow()
	{
		SetShowCamouflage(false);
		RefillTabSubMenu();
		_weaponLobbyModel.SwipeWeapon(FingerGestures.SwipeDirection.None);
		isOwnedGun();

		WeaponLobbyData currentWeapon = _weaponLobbyModel.GetCurrentGun();
		LobbyAnimationsManager anim = _lobbySceneManager.AnimationsManager;
		AnimationsData animData = anim.animationsData.Find(f => f.id == currentWeapon.idWeapon);
		anim.ChangeView(animData, StateAnimationsWeapon.camouflage, StateAnimationsWeapon.shop, _lobbySceneManager.HalfTimeAnimationsWeaponSwipe, _lobbySceneManager.TargetGun);
		_weaponContext.ShowGunCharacters(currentWeapon, _weaponCamouflageModel.GetCamouflageVies(currentWeapon.idCamouflage));

		UnPaintGun();

		TutorialLobbyManager.Instance.UnShowCamuflageWindow();
	}

	/// <summary>
	/// Camouflage-change handler: repaints through ShowCam before centering and highlighting the
	/// tab; null or unknown camouflages are logged and ignored.
	/// </summary>
	public void SelectTabSubMenuCam(CamouflageViewData camouflage, FingerGestures.SwipeDirection direction)
	{
		if (camouflage == null)
		{
			Debug.LogError("Camouflage is null");
			return;
		}

		SubMenuContextData data = _weaponContext.ItemsSubMenu.Find(f => f.IdS == camouflage.idCamouflage);

		if (data == null)
		{
			Debug.LogErrorFormat("Camouflage [{0}] not found in submenu", camouflage.idCamouflage);
			return;
		}

		ShowCam();

		PanelSubMenu.InitCenterPosition(data.Id, _weaponContext.ItemsSubMenu.Count);
		_weaponContext.SetColorSubmenu(data.Id);
	}

	#endregion

	#region PAINTS

	/// <summary>
	/// Paints the shown camouflage, rebuilds its buy button, stats and bonus text. For example,
	/// texts "A", "" and "B" produce "A\nB\n", since empty lines are skipped.
	/// </summary>
	private void ShowCam()
	{
		CamouflageViewData currentCam = _weaponCamouflageModel.GetCurrentShowCamouflage();
		if (currentCam == null)
		{
			Debug.LogError("Camouflage LogicModel is null");
			return;
		}

		PaintGun(currentCam);
		WeaponLobbyData currentWeapon = _weaponLobbyModel.GetCurrentGun();
		CustomPlayerDataWeapon playerWeapon = _playerEntity.GetBoughtPlayerWeapon(currentWeapon.idWeapon);

		WeaponCamouflagesBalanceData weaponCamouflageData = _staticData.GetWeaponCamouflagesFromID(currentCam.idCamouflage);
		if (weaponCamouflageData != null)
		{
			var currentAward = weaponCamouflageData.needUnlock ? _staticData.GetAwardByUnlock(currentCam.idCamouflage) : null;
			var currentDailyAward = weaponCamouflageData.needUnlock ? _staticData.GetDailyVisitAwardDataByUnlock(weaponCamouflageData.id) : null;
			var isLocked = weaponCamouflageData.needUnlock && _playerEntity.IsLockedContent(currentCam.idCamouflage);
			var tournamentId = currentAward != null ? Utils.GetTournamentIdByAward(currentAward.id) : TournamentId.NONE;

			SetButtonBuyCam(currentCam, playerWeapon, tournamentId, isLocked, currentDailyAward);
		}

		_weaponContext.ShowGunCharactersCamouflage(currentWeapon, currentCam);

		_weaponContext.CamouflageBonusesText = string.Empty;
		string[] texts = Utils.GetCamouflageBonusesText(currentCam);

		for (int i = 0; i < texts.Length; i++)
		{
			if (!string.IsNullOrEmpty(texts[i]))
			{
				_weaponContext.CamouflageBonusesText += texts[i] + "\n";
			}
		}
	}

	#endregion

	#region SET BUTTONBUY

	/// <summary>
	/// The buy button is filled only for guns not yet bought. Award, daily-visit and achievement
	/// sources are looked up only when the gun needs an unlock, otherwise they are null.
	/// </summary>
	private void SetButtonBuyGun(WeaponLobbyData showWeapon)
	{
		if (showWeapon == null)
		{
			Debug.LogErrorFormat("SetButtonBuyGun. Error: currentGun == null!");
			return;
		}

		if (showWeapon.isPlayerBuy)
		{
			return;
		}

		var awardData = showWeapon.valuesStatic.needUnlock ? _staticData.GetAwardByUnlock(showWeapon.idWeapon) : null;
		var dailyAwardData = showWeapon.valuesStatic.needUnlock ? _staticData.GetDailyVisitAwardDataByUnlock(showWeapon.idWeapon) : null;
		var achievementData = showWeapon.valuesStatic.needUnlock ? _staticData.GetAchievementDataByUnlock(showWeapon.idWeapon) : null;
		var tournamentId = awardData != null ? Utils.GetTournamentIdByAward(awardData.id) : TournamentId.NONE;

		_itemButtonBuy.AddItemButtonBuy(showWeapon.valuesStatic.unlockLevel, showWeapon.valuesStatic.moneyPrice, showWeapon.valuesStatic.realPrice, tournamentId,
			dailyAwardData, achievementData, showWeapon.isLock, showWeapon.isRankLock);
	}

	/// <summary>
	/// The list is cleared first, so a null camouflage leaves no button. The day number is -1 when
	/// there is no daily award.
	/// </summary>
	private void SetButtonBuyCam(CamouflageViewData camouflage, CustomPlayerDataWeapon weapon,
		TournamentId lockTournamentId, bool isLocked = false, DailyVisitAwardsBalanceData dailyAwardData = null)
	{
		_weaponContext.ItemsButtonBuyCam.Clear();
		if (camouflage == null)
		{
			Debug.LogError("Camouflage is null");
			return;
		}

		_weaponContext.AddItemButtonBuyCam(camouflage, weapon, lockTournamentId, dailyAwardData != null ? dailyAwardData.dayNumber : -1, isLocked);
	}

	#endregion

	#region BUY

	/// <summary>
	/// Purchase-success handler: posts a notice, informs the tutorial and rebuilds the button for
	/// the bought camouflage as unlocked, with no tournament.
	/// </summary>
	private void BuyCamouflage(WeaponCamouflagesBalanceData currentCam)
	{
		GameEnvironment.Instance.AddNotice(TypeNotice.Buy, string.Format("{0} {1}", Localization.CheckKey("TK_BUY_EVENT_DESC"),
			Localization.CheckKey(currentCam.name)));
		TutorialLobbyManager.Instance.BuyCam();

		SetButtonBuyCam(_weaponCamouflageModel.GetCamouflageVies(currentCam.id), _playerEntity.GetActivePlayerWeapon(), TournamentId.NONE);
	}

	#endregion

	#region PAINTS

	/// <summary>
	/// Finds the scene camouflage data whose type name equals the texture string; the scene and
	/// context are updated only when a match exists.
	/// </summary>
	public void PaintGun(CamouflageViewData camouflage)
	{
		if (camouflage == null)
		{
			Debug.LogError("Camouflage for paint weapon is null");
			return;
		}

		var currentData = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == camouflage.textureCamouflage);

		if (currentData == null)
		{
			Debug.LogErrorFormat("camuflage [{0}] not found in data", camouflage.textureCamouflage);
			return;
		}

		_lobbySceneManager.SetСamouflageWeapon(camouflage.idCamouflage);
		_weaponContext.SetInfoCamuflage(currentData, camouflage);
	}

	/// <summary>
	/// Falls back to the default paint when there is no active gun, its camouflage id is empty or
	/// the gun is not owned. The ownership check is skipped for an empty id, and First throws if no
	/// camouflage view has the active id.
	/// </summary>
	public void UnPaintGun()
	{
		string idActiveCamouflage = string.Empty;

		if (_weaponLobbyModel.GetActiveGun() != null)
		{
			idActiveCamouflage = _weaponLobbyModel.GetActiveGun().idCamouflage;
		}

		if (string.IsNullOrEmpty(idActiveCamouflage) || !isOwnedGun())
		{
			_lobbySceneManager.SetСamouflageDefault();
			_weaponContext.SetInfoCamuflage(null, null);
		}
		else
		{
			WeaponCamouflagesBalanceData cam = _staticData.GetWeaponCamouflagesFromID(idActiveCamouflage);

			if (cam == null)
			{
				Debug.LogError("camuflages paint " + idActiveCamouflage + "not found");
				return;
			}

			var currentData = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == cam.texture);

			_lobbySceneManager.SetСamouflageWeapon(cam.id);
			_weaponContext.SetInfoCamuflage(currentData, _weaponCamouflageModel.GetCamouflagesView().First(f => f.idCamouflage == idActiveCamouflage));
		}
	}

	#endregion

	/// <summary>
	/// Resolves the model if not yet cached; an empty id buys the currently shown camouflage, and
	/// the flag is true here, unlike the confirmation path.
	/// </summary>
	public void PressButtonBuyCam(string idCamouflage = "")
	{
		if (_weaponCamouflageModel == null)
		{
			_weaponCamouflageModel = _weaponLobbyModel.WeaponCamouflageModel;
		}

		_weaponCamouflageModel.BuyCamouflage(!string.IsNullOrEmpty(idCamouflage) ? idCamouflage :
			_weaponCamouflageModel.GetCurrentShowCamouflage().idCamouflage, true);
	}

	/// <summary>
	/// Resets the swipe stack to the chosen gun, rebuilds the tabs, selects it in the model and
	/// shows its 3D model.
	/// </summary>
	public void GoToChooseGun(WeaponBalanceData gun)
	{
		Stack<string> swipeWeaponList = _lobbySceneManager.StackSwipeWeapon;
		swipeWeaponList.Clear();
		swipeWeaponList.Push(gun.id);

		RefillTabSubMenu();
		_weaponLobbyModel.ClickWeapon(gun.id, false);
		_lobbySceneManager.ShowGunModel3d(gun.id, Vector3.zero);
	}


	#region Control

	/// <summary>
	/// Any running fade is killed first so an earlier fade-in cannot override a hide. Presentation
	/// mode forces hidden; showing fades alpha to 1 over 1.5 seconds, while hiding sets 0 at once.
	/// </summary>
	private void SetActiveTransparentPanel(bool isActive)
	{
		if (PanelCanvasGroupUpgrades != null)
		{
			if (fadePanelCanvasGroupUpgrades != null)
			{
				fadePanelCanvasGroupUpgrades.Kill(false);
			}

			isActive &= !_lobbySceneManager.MainContext.IsPresentation;

			if (isActive)
			{
				fadePanelCanvasGroupUpgrades = PanelCanvasGroupUpgrades.DOFade(1, 1.5f);
			}
			else
			{
				PanelCanvasGroupUpgrades.alpha = 0f;
			}
		}
	}

	private void OnEnable()
	{
		if (ContextButtonBuy != null)
		{
			ContextButtonBuy.Context = _itemButtonBuy;
			// Reads the holder's context back so the field refers to the object the button is
			// bound to.
			_itemButtonBuy = (ButtonBuyDataLobby)ContextButtonBuy.Context;
		}
		else
			Debug.LogError("ContextHolder button buy not set");

		if (_itemButtonBuy == null)
			Debug.LogError("Context button buy is null");

		// Events are registered before OpenWindowWeapon so the model events it triggers reach
		// these handlers. The swipe stack is then reset to the current gun, and its 3D model is
		// shown, or an empty id when there is none.
		GameEnvironment.Instance.LobbyModel.WeaponLobbyModel.SelectWeapon(TypeShowWeapon.All, true);
		_lobbySceneManager.MainContext.IsShowTargetGun = true;
		Stack<string> swipeWeaponList = _lobbySceneManager.StackSwipeWeapon;

		SetStartDefaultValues();

		RegisterEventWeaponContext();

		OpenWindowWeapon();

		swipeWeaponList.Clear();
		WeaponLobbyData deactiveWeapon = _weaponLobbyModel.GetCurrentGun();

		if (deactiveWeapon != null)
		{
			swipeWeaponList.Push(deactiveWeapon.idWeapon);
		}

		_lobbySceneManager.ShowGunModel3d(deactiveWeapon != null ? deactiveWeapon.idWeapon : string.Empty, Vector3.zero);
		ShowGunUpdate();
		_weaponContext.IsShowTutorialButtonView = true;
		TutorialLobbyManager.Instance.CheckViewButton();
	}

	/// <summary>
	/// Hides both panels before unsubscribing so no handler reopens them afterwards.
	/// </summary>
	private void OnDisable()
	{
		SetActiveUpgradesPanel(false);
		SetActiveTransparentPanel(false);

		UnregisterEventWeaponContext();
	}

	/// <summary>
	/// Also unregisters when the object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		UnregisterEventWeaponContext();
	}

	#endregion
}
