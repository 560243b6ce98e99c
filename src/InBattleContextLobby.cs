/*
 * Serves as the data-binding context for the lobby's battle screen: each shown value is held in a
 * Slash DataBind Property or Collection, so assigning a C# property here updates whatever view is
 * bound to it. Callers first fill the lists of map tabs, sub-menu tabs and pre-start items, then
 * mark the chosen entry by id with the SetColor and Select methods. FillPreStartBattleItems
 * empties ItemsPreStart and hands off, by tab, to one of three private fillers whose entries
 * SelectPreStartCamouflage later restyles. Player, balance and tournament data are read from
 * GameEnvironment.Instance and sprites from LobbySceneManager.Instance at call time, not kept
 * here. Two DOTween animations are tagged with string ids, so starting either again kills the
 * running copy first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using Color = UnityEngine.Color;

public class InBattleContextLobby : BaseStateContextLobby
{
	public List<RoomsSquad> listRoomJoin;

	public RoomsBalanceData CurrentRoom;
    
	public SmartLocalization.LanguageManager languageManager;

	private List<string> listBattleMode;

	private List<RoomsBalanceData> listRoom;

	/// <summary>
	/// DOTween id of the location bonus sequence; StartAnimationShowLocationBonus kills any tween
	/// with this id before building a new one, so only one typewriter run writes to the button text
	/// at a time.
	/// </summary>
	private const string SEQUENCE_LOCATION_BONUS_ID = "seq.location.bonus";
	
	/// <summary>
	/// DOTween id of the blinking buy-tickets icon sequence, used the same way by
	/// StartBuyTicketsButtonAttention to stop an earlier blink before starting another.
	/// </summary>
	private const string SEQUENCE_TICKETS_BUTTON_ATTENTION_ID = "seq.tickets.button.attention";

	/// <summary>
	/// The fill methods show scroll arrows only when the pre-start list has more than this many
	/// entries, e.g. 7 camouflages show arrows and 6 do not.
	/// </summary>
	private const int PRE_START_ITEMS_COUNT_SHOW_ARROWS = 6;

	private readonly Collection<ButtonBattleItemContextLobby> items = new Collection<ButtonBattleItemContextLobby>();

	public Collection<ButtonBattleItemContextLobby> Items
	{
		get { return items; }
	}
	
	/// <summary>
	/// Each public property below wraps a DataBind Property of the same type and only forwards
	/// Value, so the setter is what notifies bound views; read and write through the public
	/// property, not the backing field.
	/// </summary>
	private readonly Property<string> currentModeProperty = new Property<string>();
	public string CurrentMode
	{
		get { return this.currentModeProperty.Value; }
		set { this.currentModeProperty.Value = value; }
	}
	
	private readonly Property<bool> isShowBattonBattleProperty = new Property<bool>();
	public bool IsShowBattonBattle
	{
		get { return this.isShowBattonBattleProperty.Value; }
		set { this.isShowBattonBattleProperty.Value = value; }
	}
	
	private readonly Property<bool> isShowPanelBuyTicketsProperty = new Property<bool>();
	public bool IsShowPanelBuyTickets
	{
		get { return this.isShowPanelBuyTicketsProperty.Value; }
		set { this.isShowPanelBuyTicketsProperty.Value = value; }
	}
	
	private readonly Property<Color> buttonBuyTicketsIconColorProperty = new Property<Color>();
	public Color ButtonBuyTicketsIconColor
	{
		get { return this.buttonBuyTicketsIconColorProperty.Value; }
		set { this.buttonBuyTicketsIconColorProperty.Value = value; }
	}
	
	private readonly Property<Color> colorIconProperty = new Property<Color>();
	public Color ColorIcon
	{
		get { return this.colorIconProperty.Value; }
		set { this.colorIconProperty.Value = value; }
	}
	
	private readonly Property<bool> isWindowLockedProperty = new Property<bool>();
	public bool IsWindowLocked
	{
		get { return this.isWindowLockedProperty.Value; }
		set { this.isWindowLockedProperty.Value = value; }
	}
	
	private readonly Property<bool> isRankLockProperty = new Property<bool>();
	public bool IsRankLock
	{
		get { return this.isRankLockProperty.Value; }
		set { this.isRankLockProperty.Value = value; }
	}
	
	private readonly Property<string> textLockedWindowProperty = new Property<string>();
	public string TextLockedWindow
	{
		get { return this.textLockedWindowProperty.Value; }
		set { this.textLockedWindowProperty.Value = value; }
	}

	private readonly Property<string> textRankLockExpProperty = new Property<string>();
	public string TextRankLockExp
	{
		get { return this.textRankLockExpProperty.Value; }
		set { this.textRankLockExpProperty.Value = value; }
	}

	private readonly Property<float> valueRankLockExpSliderProperty = new Property<float>();
	/// <summary>
	/// Fill ratio of the rank-lock progress bar, computed in SetActiveWindowLock as player rank
	/// points divided by the exp of the minimum ranked-match rank.
	/// </summary>
	public float valueRankLockExpSlider
	{
		get { return this.valueRankLockExpSliderProperty.Value; }
		set { this.valueRankLockExpSliderProperty.Value = value; }
	}

	private readonly Property<Sprite> lockRankChevronIconProperty = new Property<Sprite>();
	public Sprite LockRankChevronIcon
	{
		get { return this.lockRankChevronIconProperty.Value; }
		set { this.lockRankChevronIconProperty.Value = value; }
	}

	private readonly Property<InBattleTabState> currentInBattleTabProperty = new Property<InBattleTabState>();
	public InBattleTabState CurrentInBattleTab
	{
		get { return this.currentInBattleTabProperty.Value; }
		set { this.currentInBattleTabProperty.Value = value; }
	}
	
	private readonly Property<PreStartBattleTabState> currentPreStartTabProperty = new Property<PreStartBattleTabState>();
	public PreStartBattleTabState CurrentPreStartTab
	{
		get { return this.currentPreStartTabProperty.Value; }
		set { this.currentPreStartTabProperty.Value = value; }
	}
	
	private readonly Property<string> monthCupTitleProperty = new Property<string>();
	public string MonthCupTitle
	{
		get { return this.monthCupTitleProperty.Value; }
		set { this.monthCupTitleProperty.Value = value; }
	}
	
	private readonly Property<string> monthCupTimerProperty = new Property<string>();
	public string MonthCupTimer
	{
		get { return this.monthCupTimerProperty.Value; }
		set { this.monthCupTimerProperty.Value = value; }
	}
	
	private readonly Property<string> monthCupPlaceProperty = new Property<string>();
	public string MonthCupPlace
	{
		get { return this.monthCupPlaceProperty.Value; }
		set { this.monthCupPlaceProperty.Value = value; }
	}
	
	private readonly Property<string> monthCupRatingProperty = new Property<string>();
	public string MonthCupRating
	{
		get { return this.monthCupRatingProperty.Value; }
		set { this.monthCupRatingProperty.Value = value; }
	}
	
	private readonly Property<Sprite> monthCupIconProperty = new Property<Sprite>();
	public Sprite MonthCupIcon
	{
		get { return this.monthCupIconProperty.Value; }
		set { this.monthCupIconProperty.Value = value; }
	}
	
	private readonly Property<string> weekCupTitleProperty = new Property<string>();
	public string WeekCupTitle
	{
		get { return this.weekCupTitleProperty.Value; }
		set { this.weekCupTitleProperty.Value = value; }
	}
	
	private readonly Property<string> weekCupTimerProperty = new Property<string>();
	public string WeekCupTimer
	{
		get { return this.weekCupTimerProperty.Value; }
		set { this.weekCupTimerProperty.Value = value; }
	}
	
	private readonly Property<string> weekCupPlaceProperty = new Property<string>();
	public string WeekCupPlace
	{
		get { return this.weekCupPlaceProperty.Value; }
		set { this.weekCupPlaceProperty.Value = value; }
	}
	
	private readonly Property<string> weekCupRatingProperty = new Property<string>();
	public string WeekCupRating
	{
		get { return this.weekCupRatingProperty.Value; }
		set { this.weekCupRatingProperty.Value = value; }
	}
	
	private readonly Property<Sprite> weekCupIconProperty = new Property<Sprite>();
	public Sprite WeekCupIcon
	{
		get { return this.weekCupIconProperty.Value; }
		set { this.weekCupIconProperty.Value = value; }
	}
	
	private readonly Property<bool> isWeaponOkProperty = new Property<bool>();
	public bool IsWeaponOk
	{
		get { return this.isWeaponOkProperty.Value; }
		set { this.isWeaponOkProperty.Value = value; }
	}
	
	private readonly Property<Sprite> currentWeaponIconProperty = new Property<Sprite>();
	public Sprite CurrentWeaponIcon
	{
		get { return this.currentWeaponIconProperty.Value; }
		set { this.currentWeaponIconProperty.Value = value; }
	}
	
	private readonly Property<string> currentWeaponNameProperty = new Property<string>();
	public string CurrentWeaponName
	{
		get { return this.currentWeaponNameProperty.Value; }
		set { this.currentWeaponNameProperty.Value = value; }
	}
	
	private readonly Property<string> textWeaponCamouflageBonusProperty = new Property<string>();
	public string TextWeaponCamouflageBonus
	{
		get { return this.textWeaponCamouflageBonusProperty.Value; }
		set { this.textWeaponCamouflageBonusProperty.Value = value; }
	}
	
	private readonly Property<bool> isEquipmentOkProperty = new Property<bool>();
	public bool IsEquipmentOk
	{
		get { return this.isEquipmentOkProperty.Value; }
		set { this.isEquipmentOkProperty.Value = value; }
	}
	
	private readonly Property<Sprite> currentEquipmentIconProperty = new Property<Sprite>();
	public Sprite CurrentEquipmentIcon
	{
		get { return this.currentEquipmentIconProperty.Value; }
		set { this.currentEquipmentIconProperty.Value = value; }
	}
	
	private readonly Property<string> currentEquipmentNameProperty = new Property<string>();
	public string CurrentEquipmentName
	{
		get { return this.currentEquipmentNameProperty.Value; }
		set { this.currentEquipmentNameProperty.Value = value; }
	}
	
	private readonly Property<string> textEquipmentCamouflageBonusProperty = new Property<string>();
	public string TextEquipmentCamouflageBonus
	{
		get { return this.textEquipmentCamouflageBonusProperty.Value; }
		set { this.textEquipmentCamouflageBonusProperty.Value = value; }
	}
	
	private readonly Property<bool> isTicketsOkProperty = new Property<bool>();
	public bool IsTicketsOk
	{
		get { return this.isTicketsOkProperty.Value; }
		set { this.isTicketsOkProperty.Value = value; }
	}
	
	private readonly Property<bool> isShowPreStartItemsArrowsProperty = new Property<bool>();
	public bool IsShowPreStartItemsArrows
	{
		get { return this.isShowPreStartItemsArrowsProperty.Value; }
		set { this.isShowPreStartItemsArrowsProperty.Value = value; }
	}
	
	private readonly Property<float> scrollPositionPreStartItemsProperty = new Property<float>();
	/// <summary>
	/// Normalized scroll position of the pre-start list; MovePreStartScroll keeps it within 0..1
	/// with Mathf.Clamp01 and tweens it from its current value.
	/// </summary>
	public float ScrollPositionPreStartItems
	{
		get { return this.scrollPositionPreStartItemsProperty.Value; }
		set { this.scrollPositionPreStartItemsProperty.Value = value; }
	}
	
	private readonly Property<bool> isShowDailyWinBonusProperty = new Property<bool>();
	public bool IsShowDailyWinBonus
	{
		get { return this.isShowDailyWinBonusProperty.Value; }
		set { this.isShowDailyWinBonusProperty.Value = value; }
	}
	
	private readonly Property<bool> isShowDailyWinBonusTextProperty = new Property<bool>();
	public bool IsShowDailyWinBonusText
	{
		get { return this.isShowDailyWinBonusTextProperty.Value; }
		set { this.isShowDailyWinBonusTextProperty.Value = value; }
	}
	
	private readonly Property<string> dailyWinBonusTextProperty =
		new Property<string>();
	public string DailyWinBonusText
	{
		get { return this.dailyWinBonusTextProperty.Value; }
		set { this.dailyWinBonusTextProperty.Value = value; }
	}
	
	private readonly Property<string> dailyWinMoneyBonusProperty = new Property<string>();
	public string DailyWinMoneyBonus
	{
		get { return this.dailyWinMoneyBonusProperty.Value; }
		set { this.dailyWinMoneyBonusProperty.Value = value; }
	}
	
	private readonly Property<string> dailyWinRankBonusProperty = new Property<string>();
	public string DailyWinRankBonus
	{
		get { return this.dailyWinRankBonusProperty.Value; }
		set { this.dailyWinRankBonusProperty.Value = value; }
	}
	
	/// <summary>
	/// Identifies this context to the lobby state machine; the value is fixed and does not depend
	/// on any field.
	/// </summary>
	public override StateTypeLobby State
	{
		get { return StateTypeLobby.InBattleContextLobby; }
	}

	private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();
	public Collection<SubMenuContextData> ItemsSubMenu
	{
		get { return this.itemsSubMenu; }
	}
	
	private readonly Collection<ItemTabBattleMapData> itemsTabMap = new Collection<ItemTabBattleMapData>();
	public Collection<ItemTabBattleMapData> ItemsTabMap
	{
		get { return this.itemsTabMap; }
	}
	
	private readonly Collection<ItemTabBattleMapData> itemsTabJoinMap = new Collection<ItemTabBattleMapData>();
	/// <summary>
	/// Holds map tabs for joining; in this class it is only read by SetColorRoommenu, which marks
	/// its entries the same way as ItemsTabMap.
	/// </summary>
	public Collection<ItemTabBattleMapData> ItemsTabJoinMap
	{
		get { return this.itemsTabJoinMap; }
	}

	private readonly Collection<ItemPreStartBattleData> itemsPreStart = new Collection<ItemPreStartBattleData>();
	public Collection<ItemPreStartBattleData> ItemsPreStart
	{
		get { return this.itemsPreStart; }
	}

	/// <summary>
	/// Does no work of its own and forwards the tab choice to the lobby's in-battle controller,
	/// which owns the tab switching.
	/// </summary>
	public void SelectPreStartBattleItem(PreStartBattleTabState tabState)
	{
		LobbySceneManager.Instance.InBattleContextController.SelectPreStartBattleTab(tabState);
	}

	/// <summary>
	/// Keeps the collection at one battle button: when it already has an entry the new button goes
	/// to Change with index 0 rather than Add, so repeated calls don't grow the list.
	/// </summary>
	public void CreateButtonBattle(ButtonBattleItemContextLobby button)
	{
		if (Items.Count > 0)
		{
			Items.Change(button, 0);
		}
		else
		{
			Items.Add(button);
		}
	}

	/// <summary>
	/// Включает/выключает показ окна блокировки запуска боя.
	/// </summary>
	/// <param name="isLocked">Если установлено окно заблокировано.</param>
	/// <param name="textLock">Текст окна блокировки.</param>
	/// <param name="isRankLock">Если блокировка по рангу, показывается прогресс ранга.</param>
	public void SetActiveWindowLock(bool isLocked, string textLock = "", bool isRankLock = false)
	{
		// When the window is already locked and is being locked again, the flag is dropped to
		// false first so that it goes through a real change back to true rather than being set to
		// the same value.
		if (IsWindowLocked && isLocked)
		{
			IsWindowLocked = false;
		}

		IsWindowLocked = isLocked;
		// textLock is upper-cased before display, so it must not be null; the default empty string
		// yields an empty title.
		TextLockedWindow = string.Format("{0}", textLock.ToUpper());
		IsRankLock = isRankLock;

		if (isRankLock)
		{
			// The progress is measured against the rank whose level equals the ranked-match
			// minimum start level from the settings, and the chevron icon is taken for that same
			// level.
			int rankMinimum = GameEnvironment.Instance.StaticData.GetSettings().rankedMatch.minStartLevel;
			int playerPoints = GameEnvironment.Instance.Player.GetAllRankPoints();
			RanksBalanceData rank = GameEnvironment.Instance.StaticData.GetRanksDataFromLvl(rankMinimum);
			LockRankChevronIcon = Utils.GetRankIconByLevel(rankMinimum);
			// Float division gives the bar fill, e.g. 1500 points against a rank needing 3000 exp
			// gives 0.5, while the text shows both numbers passed through Utils.SweetMoney.
			valueRankLockExpSlider = (float) playerPoints / (float) rank.exp;
			TextRankLockExp = string.Format("{0}/{1}", Utils.SweetMoney(playerPoints), Utils.SweetMoney(rank.exp));
		}
	}
	
	/// <summary>
	/// Clears both camouflage flags on the given button; the isButtonLocked argument does not
	/// change what is set. A null button is logged as an error and nothing else happens.
	/// </summary>
	public void ShowButtonBattleCamouflagesTab(ButtonBattleItemContextLobby currentButtonBattle, bool isButtonLocked)
	{
		if (currentButtonBattle == null)
		{
			Debug.LogErrorFormat("ShowButtonBattleCamouflagesTab. currentButtonBattle == null!");
			return;
		}

		currentButtonBattle.IsWeaponCamouflage = false;
		currentButtonBattle.IsEquipmentCamouflage = false;
	}

	/// <summary>
	/// With the bonus shown, the button gets the room's money and points factors and their percent
	/// text, then the typewriter animation starts; otherwise both rates are zeroed and the texts
	/// are left as they were.
	/// </summary>
	public void ShowButtonBattleLocationBonus(ButtonBattleItemContextLobby currentButtonBattle, bool isShowLocationBonus,
		RoomsBalanceData roomData, LocationsDeserializeData playerLocationBonus)
	{
		if (currentButtonBattle == null)
		{
			Debug.LogErrorFormat("ShowButtonBattleCamouflagesTab. currentButtonBattle == null!");
			return;
		}

		if (isShowLocationBonus)
		{
			currentButtonBattle.LocationMoneyBonusRate = roomData.moneyFactorAdd;
			currentButtonBattle.LocationRankPointsBonusRate = roomData.pointsFactorAdd;
			// Factors are fractions turned into whole percents, e.g. a moneyFactorAdd of 0.25
			// gives 25 after RoundToInt and the text "+25%".
			currentButtonBattle.TextMoneyBonus = string.Format("+{0}%",
				Mathf.RoundToInt(roomData.moneyFactorAdd * 100f));
			currentButtonBattle.TextPointsBonus = string.Format("+{0}%",
				Mathf.RoundToInt(roomData.pointsFactorAdd * 100f));

			// Remaining bonus battles are the room's total minus what the player already used,
			// e.g. 10 - 3 = 7; without a player record the full room total is passed.
			StartAnimationShowLocationBonus(currentButtonBattle,
				(playerLocationBonus == null) ? roomData.bonusBattlesNumber : roomData.bonusBattlesNumber - playerLocationBonus.count);
		}
		else
		{
			currentButtonBattle.LocationMoneyBonusRate = 0f;
			currentButtonBattle.LocationRankPointsBonusRate = 0f;
		}
	}

	/// <summary>
	/// Builds a two-second Fixed-update DOTween sequence: 0.5 s wait, the localized prefix typed
	/// one character at a time over 0.5 s, the highlighted count added at once and the battles word
	/// typed over 0.3 s, a 0.1 s pause, then the money and points bonus alphas faded in over 0.3 s
	/// each.
	/// </summary>
	private void StartAnimationShowLocationBonus(ButtonBattleItemContextLobby currentButtonBattle,
		int bonusBattlesCount)
	{
		if (currentButtonBattle == null)
		{
			Debug.LogErrorFormat("StartAnimationShowLocationBonus. currentButtonBattle == null!");
			return;
		}

		// Both alphas and the text are reset before anything else so a restarted animation begins
		// from an empty, invisible state instead of appending to the old text.
		currentButtonBattle.MoneyBonusAlphaValue = 0f;
		currentButtonBattle.PointsBonusAlphaValue = 0f;
		currentButtonBattle.TextLocationBonus = string.Empty;

		if (DOTween.IsTweening(SEQUENCE_LOCATION_BONUS_ID))
		{
			DOTween.Kill(SEQUENCE_LOCATION_BONUS_ID);
		}

		string textLocationBonus = string.Format("{0} ", Utils.GetTextFirstUpper(Localization.CheckKey("TK_BONUSFOR_NAME")));
		// The localized battles string is split on spaces; word 0 becomes the highlighted part
		// with a trailing space and word 1 gets a colon, so the string must have at least two
		// words or the indexing throws.
		string[] battlesAndCount =string.Format("{0}", Utils.GetBattlesLocalized(bonusBattlesCount, true)).Split(' ');
		string battlesCountHighlighted = string.Format("{0} ", battlesAndCount[0]);
		string battlesName = string.Format("{0}:", battlesAndCount[1]);

		var seqCombo = DOTween.Sequence();
		// Shared by both typing tweens: an int tween can report the same value on several updates,
		// and comparing with the last index makes each character get appended once.
		int lastIntVal = -1;
		seqCombo
			.AppendInterval(0.5f)
			.Append(DOTween.To(() => 0, intVal =>
			{
				if (lastIntVal != intVal)
				{
					currentButtonBattle.TextLocationBonus = string.Format("{0}{1}",
						currentButtonBattle.TextLocationBonus, textLocationBonus[intVal]);
					lastIntVal = intVal;
				}
			}, textLocationBonus.Length - 1, 0.5f).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed))
			.Append(DOTween.To(() => 0, intVal =>
			{
				if (lastIntVal != intVal)
				{
					currentButtonBattle.TextLocationBonus = string.Format("{0}{1}",
						currentButtonBattle.TextLocationBonus, battlesName[intVal]);
					lastIntVal = intVal;
				}
			}, battlesName.Length - 1, 0.3f).OnStart(() =>
			{
				lastIntVal = -1;
				currentButtonBattle.TextLocationBonus = string.Format("{0}{1}",
					currentButtonBattle.TextLocationBonus, battlesCountHighlighted);
			}).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed))
			.AppendInterval(0.1f)
			.Append(DOVirtual.Float(0, 1, 0.3f, val => { currentButtonBattle.MoneyBonusAlphaValue = val; })
				.SetEase(Ease.Linear))
			.Append(DOVirtual.Float(0, 1, 0.3f, val => { currentButtonBattle.PointsBonusAlphaValue = val; })
				.SetEase(Ease.Linear))
			.SetUpdate(UpdateType.Fixed).SetId(SEQUENCE_LOCATION_BONUS_ID);

		seqCombo.Play();
	}

	/// <summary>
	/// Fills the month cup fields and then, inside the month callback, requests the week place, so
	/// the week fields are only set after the month place has arrived.
	/// </summary>
	public void InitRankedMatchWindow()
	{
		TournamentsModel tournamentModel = GameEnvironment.Instance.TournamentsModel;
		LobbySceneManager lobbySceneManager = LobbySceneManager.Instance;
		tournamentModel.ReceiveMyPlace(TournamentId.PLAYER_MONTH_TOURNAMENT, placeMonthInt =>
		{
			int tournamentPointsMonth = tournamentModel.GetMyScore(TournamentId.PLAYER_MONTH_TOURNAMENT);
			// A place of zero or less is shown as "--" instead of a number.
			string placeMonth = string.Format("{0}", placeMonthInt > 0 ? placeMonthInt.ToString() : "--");

			MonthCupIcon = lobbySceneManager.spritesLobbyContainer
				.GetTournamentCupByLeagueId(TournamentId.PLAYER_MONTH_TOURNAMENT,
					GameEnvironment.Instance.TournamentsModel.GetLeagueId(null, true));
			// The format specifiers are ignored for string arguments, so the timer always reads
			// "--:--".
			MonthCupTimer = string.Format("{0:00}:{1:00}", "--", "--");
			MonthCupTitle = string.Format("{0}", Localization.CheckKey("TK_ALLMONTHCUP_NAME"));
			MonthCupPlace = string.Format("<size=50>№</size>{0}", placeMonth);
			MonthCupRating = string.Format("<color=#766C6EFF>{0}:</color> {1}",
				Localization.CheckKey("TK_RATING_NAME"),
				tournamentPointsMonth >= 0 ? string.Format("{0}", Utils.SweetMoney(tournamentPointsMonth)) : "--");

			tournamentModel.ReceiveMyPlace(TournamentId.PLAYER_WEEK_TOURNAMENT, placeWeekInt =>
			{
				int tournamentPointsWeek = tournamentModel.GetMyScore(TournamentId.PLAYER_WEEK_TOURNAMENT);
				string placeWeek = string.Format("{0}", placeWeekInt > 0 ? placeWeekInt.ToString() : "--");

				WeekCupIcon = lobbySceneManager.spritesLobbyContainer
					.GetTournamentCupByLeagueId(TournamentId.PLAYER_WEEK_TOURNAMENT,
						GameEnvironment.Instance.TournamentsModel.GetLeagueId(null, true));
				WeekCupTimer = string.Format("{0:00}:{1:00}", "--", "--");
				WeekCupTitle = string.Format("{0}", Localization.CheckKey("TK_ALLWEEKCUP_NAME"));
				WeekCupPlace = string.Format("<size=50>№</size>{0}", placeWeek);
				WeekCupRating = string.Format("<color=#766C6EFF>{0}:</color> {1}",
					Localization.CheckKey("TK_RATING_NAME"),
					tournamentPointsWeek >= 0 ? string.Format("{0}", Utils.SweetMoney(tournamentPointsWeek)) : "--");
			});
		});
	}

	/// <summary>
	/// Replaces the whole tab list with fresh objects copied from the input with the label
	/// lower-cased, so the bound entries are separate instances from the ones passed in; each label
	/// must be non-null.
	/// </summary>
	public void AddItemsTabMap(List<ItemTabBattleMapData> listTabsRoomsTest)
	{
		ItemsTabMap.Clear();
		foreach (ItemTabBattleMapData item in listTabsRoomsTest)
		{
			ItemsTabMap.Add(new ItemTabBattleMapData()
			{
				Id = item.Id,
				IdS = item.IdS,
				Label = item.Label.ToLower(),
				UnlockLevel = item.UnlockLevel,
				IsShowPlayers = item.IsShowPlayers,
				IsChoose = item.IsChoose,
				IsLocked = item.IsLocked,
				LabelPlayers = item.LabelPlayers,
				IsShowLocationBonus = item.IsShowLocationBonus,
				MoneyBonusText = item.MoneyBonusText,
				RankBonusText = item.RankBonusText,
			});
		}
	}

	/// <summary>
	/// Replaces the sub-menu list with one new entry per tab, each starting grey, not chosen and
	/// not closed; SetColorSubmenu and SetInfoSubMenu change those states later.
	/// </summary>
	public void AddItemsSubMenu(List<TabsSubMenu> listTabSubMenu)
	{
		ItemsSubMenu.Clear();
		foreach (TabsSubMenu item in listTabSubMenu)
		{
			ItemsSubMenu.Add(new SubMenuContextData()
			{
				Id = item.idTab,
				IdS = item.idContainer,
				Label = item.nameTab.ToLower(),
				ColorText = Color.gray,
				IsClose = false,
				IsChoose = false,
				TabType = item.TabType,
			});
		}
	}

	/// <summary>
	/// Moves the pre-start list by a step of 4 / item count in normalized units, e.g. with 12 items
	/// the step is 0.333, so a right move from 0.5 tweens over 0.2 s to 0.833 and another is
	/// clamped at 1.
	/// </summary>
	public void MovePreStartScroll(bool isLeft)
	{
		var controlPointsCount = ItemsPreStart.Count;

		var currentScrollRectPosition = ScrollPositionPreStartItems;
		var destination = 0f;

		// No tween starts when the list is already at the edge in the requested direction; with
		// zero items the step is infinite and Clamp01 sends the position straight to 0 or 1.
		if (isLeft && currentScrollRectPosition > 0f)
		{
			destination = Mathf.Clamp01(currentScrollRectPosition - 1f / controlPointsCount * 4f);

			// The getter returns the snapshot taken above, so the tween always starts from the
			// position at the moment of the call.
			DOTween.To(
				() => currentScrollRectPosition,
				x => { ScrollPositionPreStartItems = x; },
				destination, 0.2f);
		}
		else if (!isLeft && currentScrollRectPosition < 1f)
		{
			destination = Mathf.Clamp01(currentScrollRectPosition + 1f / controlPointsCount * 4f);

			DOTween.To(
				() => currentScrollRectPosition,
				x => { ScrollPositionPreStartItems = x; },
				destination, 0.2f);
		}
	}

	/// <summary>
	/// Refreshes the summary of the active weapon and armory and their camouflages; the tab is
	/// changed only when a value is given, otherwise the current tab stays.
	/// </summary>
	public void InitPreStartBattleWindow(PreStartBattleTabState? tabState = null)
	{
		if (tabState != null)
		{
			CurrentPreStartTab = (PreStartBattleTabState) tabState;
		}

		WeaponBalanceData activeWeaponData = GameEnvironment.Instance.Weapon.GetActiveWeaponStaticData();
		ArmoryBalanceData activeArmoryData = GameEnvironment.Instance.Armory.GetActiveArmoryStaticData();
		WeaponCamouflagesBalanceData weaponCamouflage = GameEnvironment.Instance.Weapon.GetActiveWeaponCamouflage();
		ArmoryCamouflagesBalanceData armoryCamouflage = GameEnvironment.Instance.Armory.GetActiveArmoryCamouflage();

		// A missing weapon record gives an empty name and a null icon instead of throwing.
		CurrentWeaponName =
			string.Format("{0}", activeWeaponData != null
				? Localization.CheckKey(activeWeaponData.name).ToUpper()
				: string.Empty);
		TextWeaponCamouflageBonus = weaponCamouflage != null
			? string.Format("{0}", Utils.GetWeaponCamouflageBonusesText(weaponCamouflage, false))
			: string.Empty;
		// The OK flag reflects only whether an active camouflage exists, not whether a weapon
		// record was found.
		IsWeaponOk = weaponCamouflage != null;
		CurrentWeaponIcon = activeWeaponData != null
			? LobbySceneManager.Instance.spritesLobbyContainer.Weapons.Find(sprite =>
				sprite.name == activeWeaponData.id)
			: null;

		CurrentEquipmentName =
			string.Format("{0}", activeArmoryData != null
				? Localization.CheckKey(activeArmoryData.name).ToUpper()
				: string.Empty);
		TextEquipmentCamouflageBonus = armoryCamouflage != null
			? string.Format("{0}", Utils.GetArmoryCamouflageBonusesText(armoryCamouflage, false))
			: string.Empty;
		IsEquipmentOk = armoryCamouflage != null;
		CurrentEquipmentIcon = activeArmoryData != null
			? LobbySceneManager.Instance.spritesLobbyContainer.Equipment.Find(sprite =>
				sprite.name == activeArmoryData.id)
			: null;

		// The ticket check is left to the player entity and only stored here for binding.
		IsTicketsOk = GameEnvironment.Instance.Player.IsEnoughTicketsPreStartBattle();
	}
	
	/// <summary>
	/// Always empties ItemsPreStart before refilling, so any tab value not in the switch leaves the
	/// list empty.
	/// </summary>
	public void FillPreStartBattleItems(PreStartBattleTabState currentTabType)
	{
		ItemsPreStart.Clear();
		
		switch (currentTabType)
		{
			case PreStartBattleTabState.equipment:
				FillEquipmentCamouflages();
				break;
			case PreStartBattleTabState.weapon:
				FillWeaponCamouflages();
				break;
			case PreStartBattleTabState.tickets:
				FillTickets();
				break;
			default:
				break;
		}

		// Forces the canvas to rebuild now, so layout and scroll sizes reflect the new item count
		// in this frame rather than the next.
		Canvas.ForceUpdateCanvases();
	}

	/// <summary>
	/// Marks the entry whose ID equals camouflageId as selected with a white title and greys every
	/// other entry; the bonus text is updated from balance data only for the weapon and equipment
	/// tabs.
	/// </summary>
	public void SelectPreStartCamouflage(PreStartBattleTabState preStartTabType, string camouflageId)
	{
		var statText = string.Empty;
		
		foreach (var item in ItemsPreStart)
		{
			if (item.ID.Equals(camouflageId))
			{
				item.IsItemSelected = true;
				item.ColorTitle = Color.white;

				switch (preStartTabType)
				{
					case PreStartBattleTabState.equipment:
						statText = Utils.GetArmoryCamouflageBonusesText(
							GameEnvironment.Instance.StaticData.GetArmoryCamouflagesFromID(camouflageId), false);
						TextEquipmentCamouflageBonus = statText;
						break;
					case PreStartBattleTabState.weapon:
						statText = Utils.GetWeaponCamouflageBonusesText(
							GameEnvironment.Instance.StaticData.GetWeaponCamouflagesFromID(camouflageId), false);
						TextWeaponCamouflageBonus = statText;
						break;
				}
				
				// Skips the reset below, so the matching entry keeps the selected state that was
				// just set.
				continue;
			}

			item.IsItemSelected = false;
			// Same grey as the unselected titles built by the two camouflage fillers, 0.72156864
			// being 184/255 on each colour channel.
			item.ColorTitle = new Color(0.72156864f, 0.72156864f, 0.72156864f, 1f);
		}
	}

	/// <summary>
	/// Builds the weapon camouflage entries, skipping records with no texture match, and picks one
	/// price label per entry from the first case that applies: active, unlock award, low rank,
	/// money price, real price.
	/// </summary>
	private void FillWeaponCamouflages()
	{
		var activeWeapon = GameEnvironment.Instance.Weapon.GetActiveWeapon();
		var weaponCamouflages = new List<WeaponCamouflagesBalanceData>();
		var playerEntity = GameEnvironment.Instance.Player;
		
		Utils.AddLists(weaponCamouflages, GameEnvironment.Instance.StaticData.GetWeaponCamouflages());
		
		// OrderBy on a bool puts false first, so unlocked content comes before locked, then
		// entries the player's rank allows, then ascending rating.
		var orderedCamouflages = weaponCamouflages.OrderBy(cData =>
				playerEntity.IsLockedContent(cData.id))
			.ThenBy(cData => playerEntity.GetCurrentRankLevel() < cData.unlockLevel)
			.ThenBy(cData => cData.rating).ToList();

		// Counted before entries without a texture are skipped, so arrows can show even if fewer
		// than seven entries end up in the list.
		IsShowPreStartItemsArrows = orderedCamouflages.Count > PRE_START_ITEMS_COUNT_SHOW_ARROWS;

		foreach (var weaponCamBalanceData in orderedCamouflages)
		{
			// Camouflages whose texture name matches no loaded camouflage type have nothing to
			// draw and are left out.
			var cData = GameEnvironment.Instance.GetCamouflagesData().Find(
				f => f.CamouflageType.ToString() == weaponCamBalanceData.texture);
			if (cData == null)
			{
				continue;
			}

			// The award icon is used only for content that needs unlocking and is still locked for
			// the player; a rank that is too low locks the entry on its own.
			var isShowUnlockConditionIcon = weaponCamBalanceData.needUnlock &&
			                                GameEnvironment.Instance.Player.IsLockedContent(weaponCamBalanceData.id);
			var isLowRank = weaponCamBalanceData.unlockLevel > GameEnvironment.Instance.Player.GetCurrentRankLevel();
			var isActive = activeWeapon != null && !string.IsNullOrEmpty(activeWeapon.paint) &&
			               weaponCamBalanceData.id == activeWeapon.paint;
			// A locked entry gets an inactive button, so the player can only select camouflages
			// that are neither award-locked nor above the current rank.
			var isLocked = isShowUnlockConditionIcon || isLowRank;
			var camouflageData = new ItemPreStartBattleData
			{
				TabType = PreStartBattleTabState.weapon,
				ID = weaponCamBalanceData.id,
				TextTitle = string.Format("{0}", Localization.CheckKey(weaponCamBalanceData.name).ToUpper()),
				CamouflageTexture2D = cData.CamouflageTexture,
				IsCamouflageActive = isActive,
				IsItemSelected = isActive,
				ColorTitle = isActive
					? Color.white
					: new Color(0.72156864f, 0.72156864f, 0.72156864f, 1f),
				IsCamouflageLocked = isLocked,
				IsShowUnlockConditionIcon = isShowUnlockConditionIcon,
				IsButtonActive = !isLocked,
			};

			if (!camouflageData.IsCamouflageActive)
			{
				if (isShowUnlockConditionIcon)
				{
					// Cup awards are checked before daily visit awards, so content tied to both
					// shows the cup icon; content tied to neither only logs an error and keeps no
					// price text.
					var cupAward = GameEnvironment.Instance.StaticData.GetAwardByUnlock(weaponCamBalanceData.id);
					var visitAward = GameEnvironment.Instance.StaticData.GetDailyVisitAwardDataByUnlock(weaponCamBalanceData.id);

					if (cupAward != null)
					{
						var leagueId = GameEnvironment.Instance.TournamentsModel.GetLeagueId(null, true);
						camouflageData.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CUP_NAME").ToUpper());
						camouflageData.ImageUnlockConditionIcon = LobbySceneManager
							.Instance.spritesLobbyContainer.GetTournamentCupByAward(cupAward.id, leagueId);
					}
					else if (visitAward != null)
					{
						camouflageData.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CONTENT_LOGIN_LOCK_TITLE").ToUpper());
						camouflageData.ImageUnlockConditionIcon = LobbySceneManager
							.Instance.spritesLobbyContainer.DailyBundleIcon;
						camouflageData.UnlockConditionText = string.Format("{0}", visitAward.dayNumber);
					}
					else
					{
						Debug.LogErrorFormat("FillWeaponCamouflages. Error: no award for camouflage: {0}", weaponCamBalanceData.id);
					}

				}
				else if (isLowRank)
				{
					camouflageData.TextPrice = string.Format("{0}: {1}", Localization.CheckKey("TK_RANK_NAME").ToUpper(),
						weaponCamBalanceData.unlockLevel);
				}
				else if (weaponCamBalanceData.moneyPrice > 0)
				{
					camouflageData.ColorPriceBackground = Utils.ColorForObject(TypeColors.MONEY_GREEN);
					camouflageData.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer
						.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
					camouflageData.TextPrice = string.Format("{0}", weaponCamBalanceData.moneyPrice);
				}
				else if (weaponCamBalanceData.realPrice > 0)
				{
					camouflageData.ColorPriceBackground = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
					camouflageData.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer
						.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
					camouflageData.TextPrice = string.Format("{0}", weaponCamBalanceData.realPrice);
				}
			}
			else
			{
				camouflageData.TextPrice = string.Format("{0}",
					Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
			}

			ItemsPreStart.Add(camouflageData);
		}
	}

	/// <summary>
	/// Builds the armory camouflage entries and follows the same ordering, skipping, locking and
	/// price-label rules as FillWeaponCamouflages, reading the active armory instead of the active
	/// weapon.
	/// </summary>
	private void FillEquipmentCamouflages()
	{
		var activeEquipment = GameEnvironment.Instance.Armory.GetActiveArmory();
		var armoryCamouflages = new List<ArmoryCamouflagesBalanceData>();
		var playerEntity = GameEnvironment.Instance.Player;
		
		Utils.AddLists(armoryCamouflages, GameEnvironment.Instance.StaticData.GetArmoryCamouflages());

		// Same sort keys as the weapon list: unlocked content first, then rank-allowed, then
		// ascending rating.
		var orderedCamouflages = armoryCamouflages.OrderBy(cData =>
				playerEntity.IsLockedContent(cData.id))
			.ThenBy(cData => playerEntity.GetCurrentRankLevel() < cData.unlockLevel)
			.ThenBy(cData => cData.rating).ToList();

		IsShowPreStartItemsArrows = orderedCamouflages.Count > PRE_START_ITEMS_COUNT_SHOW_ARROWS;

		foreach (var equipmentCamBalanceData in orderedCamouflages)
		{
			var cData = GameEnvironment.Instance.GetCamouflagesData().Find(
				f => f.CamouflageType.ToString() == equipmentCamBalanceData.texture);
			if (cData == null)
			{
				continue;
			}

			var isShowUnlockConditionIcon = equipmentCamBalanceData.needUnlock &&
			                                GameEnvironment.Instance.Player.IsLockedContent(equipmentCamBalanceData.id);
			var isActive = activeEquipment != null && !string.IsNullOrEmpty(activeEquipment.paint) &&
			               equipmentCamBalanceData.id == activeEquipment.paint;
			var isLowRank = equipmentCamBalanceData.unlockLevel > GameEnvironment.Instance.Player.GetCurrentRankLevel();
			// Either an award lock or a rank above the player's makes the entry locked and its
			// button inactive.
			var isLocked = isShowUnlockConditionIcon || isLowRank;

			var camouflageData = new ItemPreStartBattleData
			{
				TabType = PreStartBattleTabState.equipment,
				ID = equipmentCamBalanceData.id,
				TextTitle = string.Format("{0}", Localization.CheckKey(equipmentCamBalanceData.name).ToUpper()),
				CamouflageTexture2D = cData.CamouflageTexture,
				IsCamouflageActive = isActive,
				IsItemSelected = isActive,
				ColorTitle = isActive
					? Color.white
					: new Color(0.72156864f, 0.72156864f, 0.72156864f, 1f),
				IsCamouflageLocked = isLocked,
				IsButtonActive = !isLocked,
				IsShowUnlockConditionIcon = isShowUnlockConditionIcon
			};

			if (!camouflageData.IsCamouflageActive)
			{
				if (isShowUnlockConditionIcon)
				{
					// Cup award first, then daily visit award, otherwise an error log with no
					// price text, as in the weapon list.
					var cupAward = GameEnvironment.Instance.StaticData.GetAwardByUnlock(equipmentCamBalanceData.id);
					var visitAward = GameEnvironment.Instance.StaticData.GetDailyVisitAwardDataByUnlock(equipmentCamBalanceData.id);
					
					if (cupAward != null)
					{
						var leagueId = GameEnvironment.Instance.TournamentsModel.GetLeagueId(null, true);
						camouflageData.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CUP_NAME").ToUpper());
						camouflageData.ImageUnlockConditionIcon = LobbySceneManager
							.Instance.spritesLobbyContainer.GetTournamentCupByAward(cupAward.id, leagueId);
					}
					else if (visitAward != null)
					{
						camouflageData.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CONTENT_LOGIN_LOCK_TITLE").ToUpper());
						camouflageData.ImageUnlockConditionIcon = LobbySceneManager
							.Instance.spritesLobbyContainer.DailyBundleIcon;
						camouflageData.UnlockConditionText = string.Format("{0}", visitAward.dayNumber);
					}
					else
					{
						Debug.LogErrorFormat("FillEquipmentCamouflages. Error: no award for camouflage: {0}", equipmentCamBalanceData.id);
					}

				}
				else if (isLowRank)
				{
					camouflageData.TextPrice = string.Format("{0}: {1}", Localization.CheckKey("TK_RANK_NAME").ToUpper(),
						equipmentCamBalanceData.unlockLevel);
				}
				else if (equipmentCamBalanceData.moneyPrice > 0)
				{
					camouflageData.ColorPriceBackground = Utils.ColorForObject(TypeColors.MONEY_GREEN);
					camouflageData.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer
						.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
					camouflageData.TextPrice = string.Format("{0}", equipmentCamBalanceData.moneyPrice);
				}
				else if (equipmentCamBalanceData.realPrice > 0)
				{
					camouflageData.ColorPriceBackground = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
					camouflageData.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer
						.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
					camouflageData.TextPrice = string.Format("{0}", equipmentCamBalanceData.realPrice);
				}
			}
			else
			{
				camouflageData.TextPrice = string.Format("{0}",
					Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
			}

			ItemsPreStart.Add(camouflageData);
		}
	}

	/// <summary>
	/// Adds one always-active entry per ticket pack in the settings, all sharing the
	/// high-resolution tickets icon, with the real price as both text and number.
	/// </summary>
	private void FillTickets()
	{
		List<Tickets> ticketsData = GameEnvironment.Instance.StaticData.GetSettings().tickets.items;

		// Here the arrows count equals the number of entries added, since no ticket pack is
		// skipped.
		IsShowPreStartItemsArrows = ticketsData.Count > PRE_START_ITEMS_COUNT_SHOW_ARROWS;

		foreach (var item in ticketsData)
		{
			ItemsPreStart.Add(new ItemPreStartBattleData
			{
				TabType = PreStartBattleTabState.tickets,
				ID = string.Empty,
				TextTitle = string.Empty,
				ImageIcon = LobbySceneManager.Instance.spritesLobbyContainer
					.IconResourses(AwardType.ticketsBonus, ResourceIconResolution.High),
				TextPrice = string.Format("{0}", item.realPrice),
				Price = item.realPrice,
				TextPackCount = item.packAmount,
				ColorTitle = Color.white,
				IsItemSelected = false,
				IsButtonActive = true
			});
		}
	}
	
	/// <summary>
	/// Closes the tab with the given id when the player is not in a clan and reopens it when they
	/// are; other tabs are not touched.
	/// </summary>
	public void SetInfoSubMenu(bool isInClan, int idTab)
	{
		foreach (var item in ItemsSubMenu)
		{
			if (idTab == item.Id)
			{
				item.IsClose = !isInClan;
			}
		}
	}

	/// <summary>
	/// Marks every map tab whose id matches as chosen and clears all others, in both the map and
	/// join-map lists, so a tab id can be chosen in both at once.
	/// </summary>
	public void SetColorRoommenu(int idTab)
	{
		foreach (var item in ItemsTabMap)
		{
			if (item.Id == idTab)
			{
				item.IsChoose = true;
			}
			else
			{
				item.IsChoose = false;
			}
		}

		foreach (var item in ItemsTabJoinMap)
		{
			if (item.Id == idTab)
			{
				item.IsChoose = true;
			}
			else
			{
				item.IsChoose = false;
			}
		}
	}

	/// <summary>
	/// The matching sub-menu entry becomes white and chosen while every other entry is unchosen
	/// with the 60-percent-alpha white from Utils.ColorForObject.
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
	/// Blinks the buy-tickets icon white to red and back over one second, three loops in all,
	/// ending white; the sequence has no Play call and starts through DOTween's default autoplay.
	/// </summary>
	public void StartBuyTicketsButtonAttention()
	{
		if (DOTween.IsTweening(SEQUENCE_TICKETS_BUTTON_ATTENTION_ID))
		{
			DOTween.Kill(SEQUENCE_TICKETS_BUTTON_ATTENTION_ID);
		}
		
		Sequence seqBlink = DOTween.Sequence();
		seqBlink.Append(DOVirtual.Float(0, 1, .5f, val =>
			{
				ButtonBuyTicketsIconColor = Color.Lerp(Color.white, Color.red, val);
			}))
			.Append(DOVirtual.Float(0, 1, .5f, val =>
			{
				ButtonBuyTicketsIconColor = Color.Lerp(Color.red, Color.white, val);
			})).SetLoops(3).SetId(SEQUENCE_TICKETS_BUTTON_ATTENTION_ID);
	}
}
