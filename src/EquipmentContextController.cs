/*
 * Runs the arsenal's armor screen. It fills the EquipmentContextLobby data-bind context from the
 * armor, upgrade and camouflage models and the lobby scene manager, and turns model and scene
 * events into context updates. The screen has two modes, held in _isCamuflageShow: the submenu
 * tabs list either armors or camouflages, and several handlers branch on that flag.
 * ActivateEquipmentContextController must run before the component is enabled, because OnEnable
 * dereferences the references it caches. OnEnable subscribes the handlers, and OnDisable and
 * OnDestroy remove them again.
 */
using DG.Tweening;
using SmartLocalization;
using Slash.Unity.DataBind.Core.Presentation;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Контроллер окна Arms у арсенала.
/// </summary>
public class EquipmentContextController : MonoBehaviour
{
	/// <summary>
	/// Панель выбора оружия/брони/камуфляжей.
	/// </summary>
	[Header("Panels and Controllers")]
	public SetCenterPositionSubMenu PanelSubMenu;

	/// <summary>
	/// Контроллер анимации появления панели конфигурации брони.
	/// </summary>
	public SetActiveContainerArmorUpgrades ContainerUpgardes;

	/// <summary>
	/// Панель конфигурации брони.
	/// </summary>
	public CanvasGroup PanelCanvasGroupUpgrades;

	/// <summary>
	/// Кнопка купить.
	/// </summary>
	public ContextHolder ContextButtonBuy;
	/// <summary>
	/// These references are filled only by SetStartInternalEntities, which only
	/// ActivateEquipmentContextController calls. OnEnable and every event handler dereference them,
	/// so they throw if activation has not run.
	/// </summary>
	private IStaticData _staticData;
	private IPlayerEntity _playerEntity;
	private ArmorLobbyModel _armorLobbyModel;
	private ArmorUpgradesModel _armorUpgradesModel;
	private ArmorCamouflageModel _armorCamouflageModel;
	/// <summary>
	/// Public, but SetStartInternalEntities overwrites it from LobbySceneManager.MainContext, so
	/// any value assigned in the Inspector is replaced.
	/// </summary>
	public EquipmentContextLobby _armoryContext;
	private LobbySceneManager _lobbySceneManager;
	/// <summary>
	/// Created during activation and bound to ContextButtonBuy in OnEnable. SetButtonBuyArmor
	/// writes price and lock data into it for armor that has not been bought.
	/// </summary>
	private ButtonBuyDataLobby _itemButtonBuy;
	/// <summary>
	/// True while the tabs show camouflages instead of armors. It is written only through
	/// SetShowCamouflage, which keeps _armoryContext.IsCam equal to it.
	/// </summary>
	private bool _isCamuflageShow;
	// Анимация прозрачности панели настройки брони
	private Tween fadePanelCanvasGroupUpgrades;

	/// <summary>
	/// Creates the buy-button data first because OnEnable binds it to ContextButtonBuy.
	/// </summary>
	public void ActivateEquipmentContextController()
	{
		_itemButtonBuy = new ButtonBuyDataLobby();
		// Must come before SetStartDefaultValues, which reads _armoryContext and _armorLobbyModel
		// assigned here.
		SetStartInternalEntities();
		SetStartDefaultValues();
		SetShowPanelUpgrades(false);
		OpenWindowArmor();
	}

	/// <summary>
	/// Возвращает true, если показаны камуфляжи
	/// </summary>
	public bool GetShowCamouflage()
	{
		return this._isCamuflageShow;
	}

	/// <summary>
	/// Установить режим камуфляжей
	/// </summary>
	/// <param name="isShow"></param>
	public void SetShowCamouflage(bool isShow)
	{
		this._isCamuflageShow = isShow;
		this._armoryContext.IsCam = isShow;
	}

	/// <summary>
	/// Показать кнопку выбора камуфляжей
	/// </summary>
	/// <param name="isShow"></param>
	public void SetShowCamouflageButton(bool isShow)
	{
		this._armoryContext.IsShowCamouflageButton = isShow;
	}

	/// <summary>
	/// Показать панель конфигурации
	/// </summary>
	/// <param name="isShow"></param>
	public void SetShowPanelUpgrades(bool isShow)
	{
		this._armoryContext.IsShowPanelUpgrades = isShow;
	}

	/// <summary>
	/// Rebuilds the armor tabs before sending a swipe with no direction to the armor model.
	/// SelectTabSubMenu looks armors up in ItemsSubMenu and logs an error when a tab is missing.
	/// </summary>
	private void OpenWindowArmor()
	{
		RefillTabSubMenu();
		_armorLobbyModel.SwipeArmor(FingerGestures.SwipeDirection.None);
	}

	private void SetStartInternalEntities()
	{
		_staticData = GameEnvironment.Instance.StaticData;
		_playerEntity = GameEnvironment.Instance.Player;
		_lobbySceneManager = LobbySceneManager.Instance;
		this._armoryContext = _lobbySceneManager.MainContext.EquipmentContextLobby;
		this._armorLobbyModel = GameEnvironment.Instance.LobbyModel.ArmorLobbyModel;
		this._armorUpgradesModel = _armorLobbyModel.ArmorUpgradesModel;
		this._armorCamouflageModel = _armorLobbyModel.ArmorCamouflageModel;

		// Starts with the upgrades backdrop hidden: any fade is killed and alpha is set to 0.
		this.SetActiveTransparentPanel(false);
	}

	private void SetStartDefaultValues()
	{
		// Called for its side effect of publishing ownership into the context; the return value is
		// discarded.
		this.isOwnedArmor();
		this.SetShowCamouflage(false);
		this._armoryContext.TitleBuyCamouflage = Localization.CheckKey("TK_BUYCAMOUFLAGE_NAME");
	}

	/// <summary>
	/// Language-change handler. It redraws only when a current armor exists, because
	/// ShowArmorUpdate dereferences that armor.
	/// </summary>
	private void ChangeLanguage(LanguageManager languageManager)
	{
		if (this._armorLobbyModel.GetCurrentArmor() != null)
		{
			ShowArmorUpdate();
		}
	}

	/// <summary>
	/// Handler for the scene manager's end-of-armor-animation event. The upgrades panel flag
	/// follows IsShow. The PoolPoint is read on every call but passed to the upgrades model only
	/// when showing.
	/// </summary>
	private void OnPanelUpgrades(bool IsShow)
	{
		SetShowPanelUpgrades(IsShow);
		// isOwnedArmor is evaluated before IsShow, so IsOwned is refreshed even when hiding. The
		// backdrop fades in only for owned armor being shown.
		SetActiveTransparentPanel(isOwnedArmor() && IsShow);
		var currentArmor = _lobbySceneManager.TargetArmor.GetComponentInChildren<PoolPoint>();
		if (IsShow)
		{
			_armorUpgradesModel.ChangeArmor(currentArmor);
		}
	}

	/// <summary>
	/// Copies the model's ownership flag into the bound context and returns it, so one call both
	/// reads and publishes ownership.
	/// </summary>
	private bool isOwnedArmor()
	{
		this._armoryContext.IsOwned = this._armorLobbyModel.isOwnedArmor();
		return this._armoryContext.IsOwned;
	}

	/// <summary>
	/// Handler for player data updates; the player argument is not used. In armor mode it refreshes
	/// the buy button, ownership and stats. In camouflage mode it repaints the shown camouflage and
	/// sets IsOwned from camouflage ownership.
	/// </summary>
	public void UpdateArmorContext(CustomPlayerDatas player = null)
	{
		if (!this._isCamuflageShow)
		{
			SetButtonBuyArmor(_armorLobbyModel.GetCurrentArmor());
			isOwnedArmor();
			ShowArmorUpdate();
		}
		else
		{
			ShowCam();
			// Runs after ShowCam, so IsOwned ends up describing the shown camouflage rather than
			// the armor.
			this._armoryContext.IsOwned = this._armorLobbyModel.IsOwnedCamouflage(this._armorCamouflageModel.GetCurrentShowCamouflage().idCamouflage);
		}

		TutorialLobbyManager.Instance.CheckViewButton();
	}
	
	/// <summary>
	/// Hover preview for an upgrade. It finds the stat row whose TypeCharacter equals type and
	/// writes the formatted gain with a "+" prefix, the slider value and green as its extra values.
	/// </summary>
	private void ShowHoverUpgradeValue(float diffValues, float sliderValue, UpgradeTypes type)
	{
		CharacterData newValue = this._armoryContext.ItemsCharactersArmor.Find((CharacterData f) => f.TypeCharacter == type);
		newValue.DopValue = "+" + Utils.GetEquipmentUpgradeValue(type, diffValues);
		newValue.DopValueSlider = sliderValue;
		newValue.DopColor = Color.green;
	}

	/// <summary>
	/// Hover enter only forwards the type to the armor model; the preview values are written by
	/// ShowHoverUpgradeValue.
	/// </summary>
	private void ShowHoverUpgrade(UpgradeTypes type)
	{
		this._armorLobbyModel.ShowHoverUpgrade(type);
	}

	/// <summary>
	/// Clears the extra text and slider value written by ShowHoverUpgradeValue; DopColor is not
	/// reset.
	/// </summary>
	private void UnShowHoverUpgrade(UpgradeTypes type)
	{
		CharacterData newValue = this._armoryContext.ItemsCharactersArmor.Find((CharacterData f) => f.TypeCharacter == type);
		newValue.DopValue = string.Empty;
		newValue.DopValueSlider = 0;
	}

	/// <summary>
	/// Прозрачный задний фон панели настроек открытия/взлома.
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	private void SetActiveTransparentPanel(bool isActive)
	{
		// Without an assigned CanvasGroup nothing happens, including no tween kill.
		if (PanelCanvasGroupUpgrades != null)
		{
			if (fadePanelCanvasGroupUpgrades != null)
			{
				// Killing the previous fade keeps two tweens from driving alpha at once, and keeps
				// an old fade-in from undoing the instant hide below.
				TweenExtensions.Kill(fadePanelCanvasGroupUpgrades);
			}

			// In presentation mode the backdrop is hidden whatever the caller requested.
			isActive &= !_lobbySceneManager.MainContext.IsPresentation;

			if (isActive)
			{
				// Fades alpha from its current value to 1 over 1.5 seconds; hiding sets 0 at once.
				fadePanelCanvasGroupUpgrades = ShortcutExtensions46.DOFade(PanelCanvasGroupUpgrades, 1f, 1.5f);
			}
			else
			{
				PanelCanvasGroupUpgrades.alpha = 0f;
			}
		}
	}

	/// <summary>
	/// Each subscription here has a matching removal in UnregisterEventArmorContext. C# events keep
	/// duplicates, so calling this twice without unregistering would run every handler twice.
	/// </summary>
	public void RegisterEventArmorContext()
	{
		// The handler is wrapped in a new delegate; removal still works because delegates compare
		// equal by target and method.
		LanguageManager.Instance.OnChangeLanguage += new ChangeLanguageEventHandler(this.ChangeLanguage);
		_playerEntity.ActionUpdateData += UpdateArmorContext;
		_lobbySceneManager.ActionEndAnimationsArmor += OnPanelUpgrades;
		_lobbySceneManager.OnUpgradeHoverEnterEvent += ShowHoverUpgrade;
		_lobbySceneManager.OnUpgradeHoverExitEvent += UnShowHoverUpgrade;

		_armorUpgradesModel.ActionErrorResult += OpenWindowError;
		_armorUpgradesModel.ActionSetupArmorUpgrade += ShowCharactersArmor;
		_armorUpgradesModel.ActionUpgradeStartOther += OpenWindowUpgradeStartOther;

		_armorCamouflageModel.ActionOpenCamouflageWindow += ShowCamouflageWindow;
		_armorCamouflageModel.ActionChangeCamouflage += SelectTabSubMenuCam;
		_armorCamouflageModel.ActionBuyCamouflageOther += OpenWindowBuyCamouflageOther;
		_armorCamouflageModel.ActionBuyCamouflage += BuyCamouflage;

		_armorLobbyModel.ActionHoverUpgrade += ShowHoverUpgradeValue;
		_armorLobbyModel.ActionChangeArmor += SelectTabSubMenu;
		_armorLobbyModel.ActionBoughtArmor += UpdateArmorView;
		GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications += UpdateNotificiations;
		this._armorLobbyModel.ActionRefillTabs += RefillTabSubMenu;
	}

	/// <summary>
	/// Called from both OnDisable and OnDestroy. Removing a handler that is not subscribed leaves a
	/// C# event unchanged, so the repeat call has no effect.
	/// </summary>
	public void UnregisterEventArmorContext()
	{
		_lobbySceneManager.ActionEndAnimationsArmor -= OnPanelUpgrades;
		_lobbySceneManager.OnUpgradeHoverEnterEvent -= ShowHoverUpgrade;
		_lobbySceneManager.OnUpgradeHoverExitEvent -= UnShowHoverUpgrade;

		// The guards skip the model events when the environment or its lobby model no longer
		// exists. The cached model references themselves are not rechecked.
		if (GameEnvironment.HasInstance)
		{
			_playerEntity.ActionUpdateData -= this.UpdateArmorContext;
			if (GameEnvironment.Instance.LobbyModel != null)
			{
				_armorUpgradesModel.ActionErrorResult -= OpenWindowError;
				_armorUpgradesModel.ActionSetupArmorUpgrade -= ShowCharactersArmor;
				_armorUpgradesModel.ActionUpgradeStartOther -= OpenWindowUpgradeStartOther;

				_armorCamouflageModel.ActionOpenCamouflageWindow -= ShowCamouflageWindow;
				_armorCamouflageModel.ActionChangeCamouflage -= SelectTabSubMenuCam;
				_armorCamouflageModel.ActionBuyCamouflageOther -= OpenWindowBuyCamouflageOther;
				_armorCamouflageModel.ActionBuyCamouflage -= BuyCamouflage;

				_armorLobbyModel.ActionHoverUpgrade -= ShowHoverUpgradeValue;
				_armorLobbyModel.ActionChangeArmor -= SelectTabSubMenu;
				_armorLobbyModel.ActionBoughtArmor -= UpdateArmorView;
				GameEnvironment.Instance.LobbyModel.LobbyNotificationsModel.ActionUpdateNotifications -= UpdateNotificiations;
				this._armorLobbyModel.ActionRefillTabs -= RefillTabSubMenu;
			}
		}

		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(this.ChangeLanguage);
		}
	}

	/// <summary>
	/// On confirmation the camouflage is bought with false as the second argument, whereas
	/// PressButtonBuyCam passes true.
	/// </summary>
	private void OpenWindowBuyCamouflageOther(string upaint)
	{
		MsgInfo.Open(Localization.CheckKey("TK_BUY_CAMOUFLAGE_TITLE"),
			Localization.CheckKey("TK_BUY_EQUIPMENTCAM_DESC"), () =>
			{
				this._armorCamouflageModel.BuyCamouflage(upaint, false);
			});
	}

	/// <summary>
	/// Shows the cost as text; confirming calls the upgrades model's ApplyStartArmorUpgradeLater.
	/// </summary>
	private void OpenWindowUpgradeStartOther(int costIntForce)
	{
		MsgUpgradeStartOther.Open(
			Localization.CheckKey("TK_NOTFINISHEDUPGRADE_TITLE"),
			Localization.CheckKey("TK_NOTFINISHEDUPGRADE_DESC"),
			costIntForce.ToString(),
			_armorUpgradesModel.ApplyStartArmorUpgradeLater);
	}

	/// <summary>
	/// The error code follows a numero sign, so result 3 gives the description followed by "№3".
	/// </summary>
	private void OpenWindowError(int result)
	{
		MsgError.Open(Localization.CheckKey("TK_ERROR_UPGRADEWEAPON_TITLE"), $"{Localization.CheckKey("TK_ERROR_STARTUPGRADEWEAPON_DESC")} №{result}");
	}

	/// <summary>
	/// Handler for ActionSetupArmorUpgrade; targetId is not used. Owned armor shows its own stats
	/// with its fitted camouflage. Otherwise the active armor is compared with the current one, and
	/// the camouflage is null when there is no active armor.
	/// </summary>
	private void ShowCharactersArmor(string targetId = "")
	{
		if (isOwnedArmor())
		{
			var currentArmor = this._armorLobbyModel.GetCurrentArmor();
			this._armoryContext.ShowArmorCharacters(currentArmor, _armorCamouflageModel.GetCamouflageVies(currentArmor.idCamouflage));
		}
		else
		{
			var activeArmor = this._armorLobbyModel.GetActiveArmor();
			this._armoryContext.ShowArmorComparsionCharacters(activeArmor, _armorLobbyModel.GetCurrentArmor(),
				activeArmor != null ? _armorCamouflageModel.GetCamouflageVies(activeArmor.idCamouflage) : null);
		}
	}

	/// <summary>
	/// Order matters: LockTabSubMenu and UpdateNotificiations both look entries up in ItemsSubMenu,
	/// so the tabs must be rebuilt first.
	/// </summary>
	private void RefillTabSubMenu()
	{
		this._armoryContext.AddItemsSubMenu(this._armorLobbyModel.GetArmors());
		LockTabSubMenu(false);
		this.UpdateNotificiations(StateTypeLobby.EquipmentContextLobby);
	}

	/// <summary>
	/// Only events for this screen are handled. An armor with no tab, as while the camouflage tabs
	/// are shown, gets no badge.
	/// </summary>
	private void UpdateNotificiations(StateTypeLobby stateTypeLobby = StateTypeLobby.EquipmentContextLobby)
	{
		// Events for other lobby screens are ignored.
		if (stateTypeLobby != StateTypeLobby.EquipmentContextLobby)
			return;

		var lobbyModel = GameEnvironment.Instance.LobbyModel;
		var lobbyNotificationModel = lobbyModel.LobbyNotificationsModel;
		// For each listed armor the badge follows its count. For example, 2 notifications set
		// IsMessage true and IdCountMessage 2, while 0 clears the badge.
		var armors = _armorLobbyModel.ListArmorIsShow();
		foreach(var itemArmor in armors)
		{
			string id = itemArmor.idArmor;
			SubMenuContextData

			subMenuItem = _armoryContext.ItemsSubMenu.Find((SubMenuContextData f) => { return f.IdS == id; });
			if (subMenuItem == null)
				continue;
			var notifCount = lobbyNotificationModel.GetNotificationsCount(id);
			subMenuItem.IsMessage = notifCount > 0;
			subMenuItem.IdCountMessage = notifCount;
		}
	}
	/// <summary>
	/// isCam selects the model against which tab ids are resolved, and it must match what
	/// AddItemsSubMenu last filled. An unresolved id is logged and its IsClose left unchanged.
	/// Armors close on isLock or isRankLock; camouflages close only on isLock.
	/// </summary>
	public void LockTabSubMenu(bool isCam)
	{
		foreach(var item in _armoryContext.ItemsSubMenu)
		{
			if (!isCam)
			{
				var armor = _armorLobbyModel.GetArmor(item.IdS);
				if (armor == null)
				{
					Debug.LogErrorFormat("Armors not exist [{0}]", item.IdS);
					continue;
				}
				item.IsClose = armor.isLock || armor.isRankLock;
			}
			else
			{
				var camouflage = _armorCamouflageModel.GetCamouflagesView().FirstOrDefault((CamouflageViewData f) => f.idCamouflage == item.IdS);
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
	/// Handler for armor changes. It centers the submenu on the armor's tab, highlights it and
	/// redraws the armor. A missing tab is logged and nothing else changes.
	/// </summary>
	public void SelectTabSubMenu(ArmoryBalanceData armor)
	{
		var idTabMenu = this._armoryContext.ItemsSubMenu.Find(f => f.IdS == armor.id);
		if (idTabMenu == null)
		{
			Debug.LogErrorFormat("Tab menu [{0}] not found", armor.id);
			return;
		}
		// Passes the tab's index Id and the tab count so the submenu can compute a centered
		// position.
		this.PanelSubMenu.InitCenterPosition(idTabMenu.Id, this._armoryContext.ItemsSubMenu.Count);
		this._armoryContext.SetColorSubmenu(idTabMenu.Id);
		this.ShowArmorUpdate();
	}

	public void ChooseTabByArrow(bool isNext)
	{
		// Next maps to a left swipe and previous to a right swipe; in camouflage mode the swipe
		// goes to the camouflage model.
		var aimAction = isNext ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;

		if (!this._isCamuflageShow)
		{
			this._armorLobbyModel.SwipeArmor(aimAction);
		}
		else
		{
			this._armorCamouflageModel.SwipeCamouflage(aimAction);
		}
	}

	/// <summary>
	/// Leaves camouflage mode before drawing. Owned armor is shown alone, with a buy button for its
	/// fitted camouflage. Otherwise ShowArmor receives the active armor and the current one, and
	/// the buy button is set last.
	/// </summary>
	public void ShowArmorUpdate()
	{
		SetShowCamouflage(false);
		ShowCharactersArmor();
		var currentArmor = this._armorLobbyModel.GetCurrentArmor();
		if (isOwnedArmor())
		{
			this._armoryContext.ShowArmor(currentArmor, null);

			// The player's record for this armor is handed to the camouflage buy button.
			var boughtArmor = this._playerEntity.GetBoughtPlayerArmor(currentArmor.idArmor);
			var currentCam = this._staticData.GetArmoryCamouflagesFromID(currentArmor.idCamouflage);
			var camouflage = this._armorCamouflageModel.GetCamouflageVies(currentArmor.idCamouflage);
			if (currentCam != null)
			{
				// Unlock sources are looked up only for camouflages flagged needUnlock. A null
				// award maps to TournamentId.NONE, and the daily award becomes day -1 in
				// SetButtonBuyCam.
				var awardByUnlock = currentCam.needUnlock ? _staticData.GetAwardByUnlock(camouflage.idCamouflage) : null;
				var dailyVisitAwardByUnlock = currentCam.needUnlock ? _staticData.GetDailyVisitAwardDataByUnlock(currentCam.id) : null;
				// This flag is passed to SetButtonBuyCam as isNeedCupUnlock.
				var openOnlyByDailyAward = currentCam.needUnlock && _playerEntity.IsLockedContent(camouflage.idCamouflage);
				TournamentId lockTournamentId = awardByUnlock.IsNull() ? TournamentId.NONE : Utils.GetTournamentIdByAward(awardByUnlock.id);
				SetButtonBuyCam(camouflage, boughtArmor, lockTournamentId, openOnlyByDailyAward, dailyVisitAwardByUnlock);
			}
		}
		else
		{
			this._armoryContext.ShowArmor(_armorLobbyModel.GetActiveArmor(), currentArmor);
		}

		this.SetButtonBuyArmor(currentArmor);
	}

	public void PressButtonBuy()
	{
		// Buys whatever armor is current, by id.
		this._armorLobbyModel.BuyArmor(this._armorLobbyModel.GetCurrentArmor().idArmor);
	}

	/// <summary>
	/// Handler for ActionBoughtArmor; armorId is not used. It redraws the whole context, clears the
	/// remaining-camouflage counts and fades the backdrop in.
	/// </summary>
	private void UpdateArmorView(string armorId)
	{
		this.UpdateArmorContext();
		this._armoryContext.ItemsCountLeftCam.Clear();
		this.SetActiveTransparentPanel(true);
	}

	/// <summary>
	/// Acts only when result is 0; any other code leaves the screen as it is.
	/// </summary>
	private void SetArmorAnswer(int result)
	{
		if (result == 0)
		{
			this.SetActiveTransparentPanel(true);
			this._armoryContext.ItemsCountLeftCam.Clear();
		}
	}

	private int GetMoveForSwipe(FingerGestures.SwipeDirection direction)
	{
		// Right gives -1, and Left or None give 1.
		return direction == FingerGestures.SwipeDirection.Right ? -1 : 1;
	}

	public void OpenCamuflageWindow()
	{
		// An empty id is passed; the switch of screen mode is done by ShowCamouflageWindow, which
		// is subscribed to ActionOpenCamouflageWindow.
		_armorCamouflageModel.OpenCamouflage(string.Empty);
	}

	/// <summary>
	/// idArmor is not used. The mode flag and hidden upgrades panel are set before the list check,
	/// so a null or empty list returns with camouflage mode on and the previous tabs still in
	/// place.
	/// </summary>
	public void ShowCamouflageWindow(string idArmor)
	{
		SetShowPanelUpgrades(false);
		this.SetShowCamouflage(true);
		var camouflages = _armorCamouflageModel.GetCamouflagesView();
		if (camouflages == null || camouflages.Count <= 0)
		{
			Debug.LogErrorFormat("Camouflage is null or empty");
			return;
		}
		this._armoryContext.AddItemsSubMenu(camouflages);
		this.LockTabSubMenu(true);
		// The current camouflage's tab is located by id and used both for highlighting and for
		// centering.
		var idCur = this._armorCamouflageModel.GetCurrentShowCamouflage().idCamouflage;
		var subManuItem= this._armoryContext.ItemsSubMenu.Find((SubMenuContextData f) => f.IdS == idCur);
		this._armoryContext.SetColorSubmenu(subManuItem.Id);
		this._armoryContext.IsOwned = this._armorLobbyModel.IsOwnedCamouflage(idCur);
		// Cleared here; ShowCam rebuilds the bonus text.
		this._armoryContext.CamouflageBonusesText = string.Format("{0}", string.Empty);
		PanelSubMenu.InitCenterPosition(subManuItem.Id, this._armoryContext.ItemsSubMenu.Count);
		this.ShowCam();
	}

	/// <summary>
	/// Returns to armor mode: tabs rebuilt, swipe sent, ownership refreshed, the 3D view animated
	/// from camouflage to shop state, stats drawn, and then UnPaintArmor restores the active
	/// armor's paint.
	/// </summary>
	public void UnShowCamuflageWindow()
	{
		this.SetShowCamouflage(false);
		this.RefillTabSubMenu();
		this._armorLobbyModel.SwipeArmor(FingerGestures.SwipeDirection.None);
		this.isOwnedArmor();
		var currentArmor = this._armorLobbyModel.GetCurrentArmor();
		var animationManager = this._lobbySceneManager.AnimationsManager;
		var currentAnimData = animationManager.animationsArmorData.Find((AnimationsData f) => f.id == currentArmor.idArmor);
		animationManager.ChangeView(currentAnimData, StateAnimationsWeapon.camouflage, StateAnimationsWeapon.shop,
			_lobbySceneManager.HalfTimeAnimationsWeaponSwipe, _lobbySceneManager.TargetArmor);

		this._armoryContext.ShowArmorCharacters(currentArmor, _armorCamouflageModel.GetCamouflageVies(currentArmor.idCamouflage));
		this.UnPaintArmor();
	}

    /// <summary>
    /// Handler for camouflage changes; direction is not used. A missing tab still repaints through
    /// ShowCam but leaves the highlight and position unchanged.
    /// </summary>
    public void SelectTabSubMenuCam(CamouflageViewData camouflage, FingerGestures.SwipeDirection direction)
    {
        if (camouflage == null)
        {
            Debug.LogError("Camouflage is null");
            return;
        }

        var idTabMenu = this._armoryContext.ItemsSubMenu.Find((SubMenuContextData f) => f.IdS == camouflage.idCamouflage);
        if (idTabMenu == null)
        {
            Debug.LogErrorFormat("Camouflage [{0}] not found in submenu", camouflage.idCamouflage);
            this.ShowCam();
            return;
        }
        this.ShowCam();
        this.PanelSubMenu.InitCenterPosition(idTabMenu.Id, this._armoryContext.ItemsSubMenu.Count);
        this._armoryContext.SetColorSubmenu(idTabMenu.Id);
    }

    /// <summary>
    /// Paints the shown camouflage, then rebuilds its buy button, stats and bonus text. A null
    /// current camouflage stops before any of these.
    /// </summary>
    private void ShowCam()
    {
        CamouflageViewData current = _armorCamouflageModel.GetCurrentShowCamouflage();
        if (current == null)
        {
            Debug.LogError("Camouflage LogicModel is null");
            return;
        }

        this.PaintArmor(current);

        var currentArmor = this._armorLobbyModel.GetCurrentArmor();
        // The bought record is taken for the current armor, whereas BuyCamouflage uses the
        // player's active armor.
        var boughtArmor = this._playerEntity.GetBoughtPlayerArmor(currentArmor.idArmor);
        var currentCam = this._staticData.GetArmoryCamouflagesFromID(current.idCamouflage);
        if (currentCam != null)
        {
            var awardByUnlock = currentCam.needUnlock ? _staticData.GetAwardByUnlock(current.idCamouflage) : null;
            var dailyVisitAwardByUnlock = currentCam.needUnlock ? this._staticData.GetDailyVisitAwardDataByUnlock(currentCam.id) : null;
            var openOnlyByDailyAward = currentCam.needUnlock && this._playerEntity.IsLockedContent(current.idCamouflage);
            TournamentId lockTournamentId = awardByUnlock.IsNull() ? TournamentId.NONE : Utils.GetTournamentIdByAward(awardByUnlock.id);
            this.SetButtonBuyCam(current, boughtArmor, lockTournamentId, openOnlyByDailyAward, dailyVisitAwardByUnlock);
        }
        this._armoryContext.ShowArmorCharactersCamouflage(currentArmor, current);
        this._armoryContext.CamouflageBonusesText = string.Empty;

        string[] camuflagesBonuses = Utils.GetCamouflageBonusesText(current);

        // Non-empty bonus lines are each followed by a newline, so ["A", "", "B"] yields "A\nB\n".
        for (int i = 0; i < camuflagesBonuses.Length; i++)
        {
            if (!string.IsNullOrEmpty(camuflagesBonuses[i]))
                this._armoryContext.CamouflageBonusesText += camuflagesBonuses[i] + "\n";
        }
    }

    /// <summary>
    /// Only unbought armor updates the button data; for bought armor the previous values stay in
    /// _itemButtonBuy.
    /// </summary>
    private void SetButtonBuyArmor(ArmorLobbyData showArmor)
    {
        if (showArmor == null)
        {
            Debug.LogErrorFormat($"SetButtonBuyArmor. Error: currentArmor == null!");
            return;
        }
        var isBuyArmor = showArmor.isPlayerBuy;
        if (isBuyArmor)
            return;

        // Tournament, daily-visit and achievement unlock sources are looked up only when
        // needUnlock is set; otherwise all three are null and the tournament id is NONE.
        var awardByUnlock = showArmor.valuesStatic.needUnlock ? this._staticData.GetAwardByUnlock(showArmor.idArmor) : null;
        var dailyAwardByUnlock = showArmor.valuesStatic.needUnlock ? this._staticData.GetDailyVisitAwardDataByUnlock(showArmor.idArmor) : null;
        var achievementAwardByUnlock = showArmor.valuesStatic.needUnlock ? this._staticData.GetAchievementDataByUnlock(showArmor.idArmor) : null;
        TournamentId lockTournamentId = awardByUnlock.IsNull() ? TournamentId.NONE : Utils.GetTournamentIdByAward(awardByUnlock.id);

        this._itemButtonBuy.AddItemButtonBuy(showArmor.valuesStatic.unlockLevel, showArmor.valuesStatic.moneyPrice, showArmor.valuesStatic.realPrice, lockTournamentId, dailyAwardByUnlock, achievementAwardByUnlock, showArmor.isLock, showArmor.isRankLock);
    }

    /// <summary>
    /// Handler for a completed camouflage purchase. It posts a notice built from the localized
    /// description and name, then rebuilds the button for the active armor with no tournament lock.
    /// </summary>
    private void BuyCamouflage(ArmoryCamouflagesBalanceData currentCam)
    {
        GameEnvironment.Instance.AddNotice(TypeNotice.Buy, string.Format("{0} {1}", Localization.CheckKey("TK_BUY_EVENT_DESC"), Localization.CheckKey(currentCam.name)), string.Empty);
        var camouflage = this._armorCamouflageModel.GetCamouflageVies(currentCam.id);
        SetButtonBuyCam(camouflage, _playerEntity.GetActivePlayerArmor(), TournamentId.NONE);
    }

    private void SetButtonBuyCam(CamouflageViewData camouflage, CustomPlayerDataArmor armor, TournamentId lockTournamentId, bool isNeedCupUnlock = false, DailyVisitAwardsBalanceData dailyAwardData=null)
    {
        // Clearing first leaves at most one entry; a null camouflage leaves the list empty.
        this._armoryContext.ItemsButtonBuyCam.Clear();
        if (camouflage == null)
        {
            Debug.LogError("Camouflage is null");
            return;
        }

        this._armoryContext.AddItemButtonBuyCam(camouflage, armor, lockTournamentId, dailyAwardData.IsNotNull()?dailyAwardData.dayNumber:-1, isNeedCupUnlock);
    }

	/// <summary>
	/// Matches the camouflage's texture name against each CamouflagesData's CamouflageType name. On
	/// either miss, neither the scene nor the context is changed.
	/// </summary>
	public void PaintArmor(CamouflageViewData camouflage)
	{
		if (camouflage == null)
		{
			Debug.LogError("Camouflage for paint armor is null");
			return;
		}
		var target = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == camouflage.textureCamouflage);
		if (target == null)
		{
			Debug.LogErrorFormat("camuflage [{0}] not found in data", camouflage.textureCamouflage);
			return;
		}

		this._lobbySceneManager.SetСamouflageArmor(camouflage.idCamouflage);
		this._armoryContext.SetInfoCamuflage(target, camouflage);
	}

	/// <summary>
	/// Shows the active armor's camouflage. The default paint is used when there is no active
	/// armor, it has no camouflage, or the current armor is not owned. If static data lacks the id,
	/// the error is logged and the paint is left as is.
	/// </summary>
	public void UnPaintArmor()
	{
        string idActiveCamouflage = string.Empty;
        if (this._armorLobbyModel.GetActiveArmor() != null)
            idActiveCamouflage = this._armorLobbyModel.GetActiveArmor().idCamouflage;

        if (string.IsNullOrEmpty(idActiveCamouflage) || !isOwnedArmor())
		{
			this._lobbySceneManager.SetСamouflageDefault();
            this._armoryContext.SetInfoCamuflage((CamouflagesData)null, null);
        }
        else
        {
            ArmoryCamouflagesBalanceData cam = this._staticData.GetArmoryCamouflagesFromID(idActiveCamouflage);
            if (cam == null)
            {
                UnityEngine.Debug.LogError("camuflages paint " + idActiveCamouflage + "not found");
            }
            else
            {
                var target = GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == cam.texture);

                this._lobbySceneManager.SetСamouflageArmor(cam.id);
                this._armoryContext.SetInfoCamuflage(target, _armorCamouflageModel.GetCamouflagesView().First(f => f.idCamouflage == idActiveCamouflage));
            }
        }
	}

	public void PressButtonBuyCam(string idCamouflage="")
	{
        // Refetches the camouflage model when the field is null. An empty id means the camouflage
        // currently shown.
        if(_armorCamouflageModel == null)
        {
            _armorCamouflageModel = _armorLobbyModel.ArmorCamouflageModel;
        }
		_armorCamouflageModel.BuyCamouflage(!string.IsNullOrEmpty(idCamouflage)? idCamouflage: _armorCamouflageModel.GetCurrentShowCamouflage().idCamouflage, true);
	}

	public void GoToChooseArmory(ArmoryBalanceData armory)
	{
		// Resets the swipe history to hold only the chosen armor, then rebuilds the tabs, selects
		// it and shows its 3D model at the origin.
		var stackSwipeWeapon = this._lobbySceneManager.StackSwipeArmor;
		stackSwipeWeapon.Clear();
		stackSwipeWeapon.Push(armory.id);

		this.RefillTabSubMenu();
		this._armorLobbyModel.ClickArmor(armory.id, false);
		this._lobbySceneManager.ShowArmorModel3d(armory.id, Vector3.zero);
	}

	private void OnEnable()
	{
		if (ContextButtonBuy != null)
		{
			// Binds the button data to the holder and reads it back, so the field refers to what
			// the holder stores.
			ContextButtonBuy.Context = _itemButtonBuy;
			_itemButtonBuy = (ButtonBuyDataLobby)ContextButtonBuy.Context;
		}
		else
		{
			Debug.LogError("ContextHolder button buy not set");
		}

		if (_itemButtonBuy == null)
		{
			Debug.LogError("Context button buy is null");
		}

		GameEnvironment.Instance.LobbyModel.ArmorLobbyModel.SelectArmor(true);
		_lobbySceneManager.MainContext.IsShowTargetArmor = true;
		var stackSwipeArmor = this._lobbySceneManager.StackSwipeArmor;

		SetStartDefaultValues();
		// Handlers are registered before OpenWindowArmor, so anything the models raise during that
		// swipe reaches this controller.
		RegisterEventArmorContext();
		OpenWindowArmor();
		// The swipe stack ends up holding only the current armor; without one it stays empty and
		// an empty id is passed to ShowArmorModel3d.
		stackSwipeArmor.Clear();
		var currentArmor = _armorLobbyModel.GetCurrentArmor();
		if (currentArmor != null)
		{
			stackSwipeArmor.Push(currentArmor.idArmor);
		}

		_lobbySceneManager.ShowArmorModel3d(currentArmor != null ? currentArmor.idArmor : string.Empty, Vector3.zero);
		this.ShowArmorUpdate();

		_armoryContext.IsShowTutorialButtonView = true;
		TutorialLobbyManager.Instance.CheckViewButton();
	}

	private void OnDisable()
	{
		// The panel and backdrop are hidden before unsubscribing, so the screen reopens with them
		// closed.
		SetShowPanelUpgrades(false);
		this.SetActiveTransparentPanel(false);
		this.UnregisterEventArmorContext();
	}

	private void OnDestroy()
	{
		this.UnregisterEventArmorContext();
	}
}
