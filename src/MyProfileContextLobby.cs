/*
 * Backs the lobby profile screen with data-bound state for chat, achievements, daily quests, top
 * player and clan lists, tournament cup buttons, award lists, the tournament table and lock
 * panels. Callers push model data through the public Init, Set, Add and Show methods, which turn
 * it into strings, colors, sprites and collection items for the bound views. The table path runs
 * InitTournamentTable, which fills the shared _listTableTournament buffer through
 * AddListTableTournaments and hands it to AddItemsTableCupsMenu. That method's per-row callback
 * finds the local player's row, then scrolls the table toward it with a DOTween animation.
 * InitTournamentsButtons must run before SelectTournamentButton, UpdateTournamentButtonItem and
 * SetupLeagueTitle, which search ItemsButtonCupsMenu and otherwise find nothing.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

/// <summary>
/// Derives from BaseStateContextLobby and reports itself through State; every bindable value is a
/// Slash DataBind Property or Collection field exposed through a plain wrapper property.
/// </summary>
public class MyProfileContextLobby : BaseStateContextLobby
{
	/// <summary>
	/// Lower bound on visible tournament table rows; AddItemsTableCupsMenu pads a shorter table
	/// with empty rows up to this count, so 3 data rows get 7 blanks.
	/// </summary>
	public const int MIN_TOURNAMENT_TABLE_ROWS_COUNT = 10;


	public override StateTypeLobby State
	{
		get
		{
			return StateTypeLobby.MyProfileContextLobby;
		}
	}

	/// <summary>
	/// IsTopPlayers and IsTopClans are kept opposite by ClickTopPlayers and ClickTopClans, which
	/// set one true and the other false before recoloring the two tab buttons.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<bool> isTopPlayersProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsTopPlayers
	{
		get { return this.isTopPlayersProperty.Value; }
		set { this.isTopPlayersProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<bool> isTopClansProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsTopClans
	{
		get { return this.isTopClansProperty.Value; }
		set { this.isTopClansProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<Color> colorIconProperty = new Slash.Unity.DataBind.Core.Data.Property<Color>();
	public Color ColorIcon
	{
		get { return this.colorIconProperty.Value; }
		set { this.colorIconProperty.Value = value; }
	}

	/// <summary>
	/// Written together with ColorButtonTopsClan by the top tab methods: the active tab gets the
	/// blue message text color and the other gets grey.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<Color> colorButtonTopsPlayerProperty = new Slash.Unity.DataBind.Core.Data.Property<Color>();
	public Color ColorButtonTopsPlayer
	{
		get { return this.colorButtonTopsPlayerProperty.Value; }
		set { this.colorButtonTopsPlayerProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<Color> colorButtonTopsClanProperty = new Slash.Unity.DataBind.Core.Data.Property<Color>();
	public Color ColorButtonTopsClan
	{
		get { return this.colorButtonTopsClanProperty.Value; }
		set { this.colorButtonTopsClanProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<string> chatMessageProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string ChatMessage
	{
		get { return this.chatMessageProperty.Value; }
		set { this.chatMessageProperty.Value = value; }
	}

	/// <summary>
	/// Heading for the top lists; ClickTopPlayers and ClickTopClans fill it with an uppercased
	/// localized weekly cup name.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<string> choosedTopTitleProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string ChoosedTopTitle
	{
		get { return this.choosedTopTitleProperty.Value; }
		set { this.choosedTopTitleProperty.Value = value; }
	}

	/// <summary>
	/// IsAllStat and IsSquadStat are set as an opposite pair by SetupTournamentTableHeader,
	/// choosing player columns or squad columns.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<bool> isAllStatProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsAllStat
	{
		get { return this.isAllStatProperty.Value; }
		set { this.isAllStatProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<bool> isSquadStatProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsSquadStat
	{
		get { return this.isSquadStatProperty.Value; }
		set { this.isSquadStatProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<string> valueAwardCupFirstProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string ValueAwardCupFirst
	{
		get { return this.valueAwardCupFirstProperty.Value; }
		set { this.valueAwardCupFirstProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<bool> isFreeChatMessagesProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsFreeChatMessages
	{
		get { return this.isFreeChatMessagesProperty.Value; }
		set 
		{
			this.isFreeChatMessagesProperty.Value = value; 
		}
	}

	private Slash.Unity.DataBind.Core.Data.Property<string> sendMessageButtonTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string SendMessageButtonText
	{
		get { return this.sendMessageButtonTextProperty.Value; }
		set { this.sendMessageButtonTextProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<string> sendMessageTimerTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string SendMessageTimerText
	{
		get { return this.sendMessageTimerTextProperty.Value; }
		set { this.sendMessageTimerTextProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<string> sendMessageTimerDescriptionTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string SendMessageTimerDescriptionText
	{
		get { return this.sendMessageTimerDescriptionTextProperty.Value; }
		set { this.sendMessageTimerDescriptionTextProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<int> currentTabProperty = new Slash.Unity.DataBind.Core.Data.Property<int>();
	public int CurrentTab
	{
		get { return this.currentTabProperty.Value; }
		set { this.currentTabProperty.Value = value; }
	}

	/// <summary>
	/// Scroll position of the tournament table, written directly or by the MoveCupsScroll tween; 1
	/// is the starting position, since the scroll target formula subtracts the player row's share
	/// from 1.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<float> scrollTableValueProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float ScrollTableValue
	{
		get { return this.scrollTableValueProperty.Value; }
		set { this.scrollTableValueProperty.Value = value; }
	}

	
	private Slash.Unity.DataBind.Core.Data.Property<bool> isAutoselectInputFieldProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsAutoselectInputField
	{
		get { return this.isAutoselectInputFieldProperty.Value; }
		set { this.isAutoselectInputFieldProperty.Value = value; }
	}

	/// <summary>
	/// The button alpha properties work as visibility values: Init sets each to 1 or 0, with the
	/// achievements and daily quest buttons depending on Init's arguments and the video ad button
	/// starting at 0.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<float> chatButtonAlphaProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float ChatButtonAlpha
	{
		get { return this.chatButtonAlphaProperty.Value; }
		set { this.chatButtonAlphaProperty.Value = value; }
	}

	
	private Slash.Unity.DataBind.Core.Data.Property<float> cupsButtonAlphaProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float CupsButtonAlpha
	{
		get { return this.cupsButtonAlphaProperty.Value; }
		set { this.cupsButtonAlphaProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<float> achievementsButtonAlphaProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float AchievementsButtonAlpha
	{
		get { return this.achievementsButtonAlphaProperty.Value; }
		set { this.achievementsButtonAlphaProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<float> dailyQuestsButtonAlphaProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float DailyQuestsButtonAlpha
	{
		get { return this.dailyQuestsButtonAlphaProperty.Value; }
		set { this.dailyQuestsButtonAlphaProperty.Value = value; }
	}

	/// <summary>
	/// Cup sprite for the selected tournament heading, set by SetupLeagueTitle either from the
	/// league id or from the matching cup button's icon.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<Sprite> leagueSpriteProperty = new Slash.Unity.DataBind.Core.Data.Property<Sprite>();
	public Sprite LeagueSprite
	{
		get { return this.leagueSpriteProperty.Value; }
		set { this.leagueSpriteProperty.Value = value; }
	}

	/// <summary>
	/// Progress text and fraction written together by UpdateAchievementsProgress.
	/// </summary>
	private Slash.Unity.DataBind.Core.Data.Property<string> textAchievementsProgressAmountProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string TextAchievementsProgressAmount
	{
		get { return this.textAchievementsProgressAmountProperty.Value; }
		set { this.textAchievementsProgressAmountProperty.Value = value; }
	}

	private Slash.Unity.DataBind.Core.Data.Property<float> achievementsProgressValueProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float AchievementsProgressValue
	{
		get { return this.achievementsProgressValueProperty.Value; }
		set { this.achievementsProgressValueProperty.Value = value; }
	}


	/// <summary>
	/// Chat messages in the order shown; ShowPublicMessage only appends, so cached history and live
	/// messages build up in one list.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<PublicChatMessageData> itemChatMessage = new Slash.Unity.DataBind.Core.Data.Collection<PublicChatMessageData>();
	public Slash.Unity.DataBind.Core.Data.Collection<PublicChatMessageData> ItemChatMessage
	{
		get { return this.itemChatMessage; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<AchievementItemContextData> achievementsItems = new Slash.Unity.DataBind.Core.Data.Collection<AchievementItemContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<AchievementItemContextData> AchievementsItems
	{
		get { return this.achievementsItems; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<QuestItemContextData> itemsDailyQuest = new Slash.Unity.DataBind.Core.Data.Collection<QuestItemContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<QuestItemContextData> ItemsDailyQuest
	{
		get { return this.itemsDailyQuest; }
	}

	/// <summary>
	/// Top players placed above 1 go into ItemsTopPlayers and the rest into ItemsFirstTopPlayers;
	/// both are cleared on each AddItemTopPlayers call, and the clan pair below works the same way.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData> itemsTopPlayers = new Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData> ItemsTopPlayers
	{
		get { return this.itemsTopPlayers; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData> itemsFirstTopPlayers = new Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<TopPlayersContextData> ItemsFirstTopPlayers
	{
		get { return this.itemsFirstTopPlayers; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData> itemsTopClans = new Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData> ItemsTopClans
	{
		get { return this.itemsTopClans; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData> itemsFirstTopClans = new Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<TopClansContextData> ItemsFirstTopClans
	{
		get { return this.itemsFirstTopClans; }
	}



	/// <summary>
	/// Sub menu tabs built by AddItemSubMenu; SetColorSubmenu marks which one is chosen.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<SubMenuContextData> itemsSubMenu = new Slash.Unity.DataBind.Core.Data.Collection<SubMenuContextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<SubMenuContextData> ItemsSubMenu
	{
		get { return this.itemsSubMenu; }
	}

	/// <summary>
	/// Six cup buttons created by InitTournamentsButtons; several methods look buttons up here by
	/// TypeTournament to get or change a tournament's icon, label and selection.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<ButtonCapsItemDataLobby> itemsButtonCupsMenu = new Slash.Unity.DataBind.Core.Data.Collection<ButtonCapsItemDataLobby>();
	public Slash.Unity.DataBind.Core.Data.Collection<ButtonCapsItemDataLobby> ItemsButtonCupsMenu
	{
		get { return this.itemsButtonCupsMenu; }
	}

	/// <summary>
	/// Rows bound to the tournament table, rebuilt by AddItemsTableCupsMenu from copies of
	/// _listTableTournament plus empty padding rows.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<ItemsTableCupsDataLobby> itemsTableCupsMenu = new Slash.Unity.DataBind.Core.Data.Collection<ItemsTableCupsDataLobby>();
	public Slash.Unity.DataBind.Core.Data.Collection<ItemsTableCupsDataLobby> ItemsTableCupsMenu
	{
		get { return this.itemsTableCupsMenu; }
	}

	/// <summary>
	/// Reward lines for places one to three, filled by SetInfoAwardCup with up to three entries
	/// each: money, gold, then tickets, each only when its value is above zero.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> itemsFirstPlaceAward = new Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> ItemsFirstPlaceAward
	{
		get { return this.itemsFirstPlaceAward; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> itemsSecondPlaceAward = new Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> ItemsSecondPlaceAward
	{
		get { return this.itemsSecondPlaceAward; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> itemsThirthPlaceAward = new Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData>();
	public Slash.Unity.DataBind.Core.Data.Collection<NoSpecialContextTextData> ItemsThirthPlaceAward
	{
		get { return this.itemsThirthPlaceAward; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerDescriptionProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferDescription
	{
		get { return this.offerDescriptionProperty.Value; }
		set { this.offerDescriptionProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerOldCostProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferOldCost
	{
		get { return this.offerOldCostProperty.Value; }
		set { this.offerOldCostProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerCostProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferCost
	{
		get { return this.offerCostProperty.Value; }
		set { this.offerCostProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerNameProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferName
	{
		get { return this.offerNameProperty.Value; }
		set { this.offerNameProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> offerShowPanelProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool OfferShowPanel
	{
		get { return this.offerShowPanelProperty.Value; }
		set { this.offerShowPanelProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<Sprite> offericonProperty = new Slash.Unity.DataBind.Core.Data.Property<Sprite>();
	public Sprite OfferIcon
	{
		get { return this.offericonProperty.Value; }
		set { this.offericonProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<Sprite> offerPriceIconProperty = new Slash.Unity.DataBind.Core.Data.Property<Sprite>();
	public Sprite OfferPriceIcon
	{
		get { return this.offerPriceIconProperty.Value; }
		set { this.offerPriceIconProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isMainOfferProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsMainOffer
	{
		get { return this.isMainOfferProperty.Value; }
		set { this.isMainOfferProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerTimeTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferTimeText
	{
		get { return this.offerTimeTextProperty.Value; }
		set { this.offerTimeTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerCountTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferCountText
	{
		get { return this.offerCountTextProperty.Value; }
		set { this.offerCountTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isOfferMoneyProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsOfferMoney
	{
		get { return this.isOfferMoneyProperty.Value; }
		set { this.isOfferMoneyProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isOfferRealProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsOfferReal
	{
		get { return this.isOfferRealProperty.Value; }
		set { this.isOfferRealProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isOfferTicketsProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsOfferTickets
	{
		get { return this.isOfferTicketsProperty.Value; }
		set { this.isOfferTicketsProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerMoneyProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferMoney
	{
		get { return this.offerMoneyProperty.Value; }
		set { this.offerMoneyProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerRealProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferReal
	{
		get { return this.offerRealProperty.Value; }
		set { this.offerRealProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> offerTicketsProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string OfferTickets
	{
		get { return this.offerTicketsProperty.Value; }
		set { this.offerTicketsProperty.Value = value; }
	}


	/// <summary>
	/// Lock panel state: SetCupLock and SetRankLevelLock fill these, and
	/// OnFinishCreatingTournamentTables reads IsShowLevelLock and IsLockedCup to decide whether to
	/// scroll to the player's row.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isLockedBeforeSquadProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsLockedBeforeSquad
	{
		get { return this.isLockedBeforeSquadProperty.Value; }
		set { this.isLockedBeforeSquadProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isShowLevelLockProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsShowLevelLock
	{
		get { return this.isShowLevelLockProperty.Value; }
		set { this.isShowLevelLockProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isLockedCupProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsLockedCup
	{
		get { return this.isLockedCupProperty.Value; }
		set { this.isLockedCupProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> lockPanelTitleTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string LockPanelTitleText
	{
		get { return this.lockPanelTitleTextProperty.Value; }
		set { this.lockPanelTitleTextProperty.Value = value; }
	}

	/// <summary>
	/// Fraction of the needed rank points already reached, paired with LockedCupNeedExpText; both
	/// lock methods write the two together.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Property<float> lockedCupNeedExpSliderProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float LockedCupNeedExpSlider
	{
		get { return this.lockedCupNeedExpSliderProperty.Value; }
		set { this.lockedCupNeedExpSliderProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> lockedCupNeedExpTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string LockedCupNeedExpText
	{
		get { return this.lockedCupNeedExpTextProperty.Value; }
		set { this.lockedCupNeedExpTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<Sprite> lockedChevronSpriteProperty = new Slash.Unity.DataBind.Core.Data.Property<Sprite>();
	public Sprite LockedChevronSprite
	{
		get { return this.lockedChevronSpriteProperty.Value; }
		set { this.lockedChevronSpriteProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<float> videoAdButtonAlphaProperty = new Slash.Unity.DataBind.Core.Data.Property<float>();
	public float VideoAdButtonAlpha
	{
		get { return this.videoAdButtonAlphaProperty.Value; }
		set { this.videoAdButtonAlphaProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> leagueNameTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string LeagueNameText
	{
		get { return this.leagueNameTextProperty.Value; }
		set { this.leagueNameTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> dailyQuestTimerTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string DailyQuestTimerText
	{
		get { return this.dailyQuestTimerTextProperty.Value; }
		set { this.dailyQuestTimerTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> top5TimerTextProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string Top5TimerText
	{
		get { return this.top5TimerTextProperty.Value; }
		set { this.top5TimerTextProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isShowDailyQuestTimerIconProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsShowDailyQuestTimerIcon
	{
		get { return this.isShowDailyQuestTimerIconProperty.Value; }
		set { this.isShowDailyQuestTimerIconProperty.Value = value; }
	}

	/// <summary>
	/// Last tournament flags: Init clears IsShowLastTournament and both no-data flags, and
	/// ShowTournamentWithoutData picks which no-data flag to raise from IsShowLastTournament.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isShowLastTournamentProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsShowLastTournament
	{
		get { return this.isShowLastTournamentProperty.Value; }
		set { this.isShowLastTournamentProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isNoLastTournamentResultProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsNoLastTournamentResult
	{
		get { return this.isNoLastTournamentResultProperty.Value; }
		set { this.isNoLastTournamentResultProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isShowParticipateTournamentProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsShowParticipateTournament
	{
		get { return this.isShowParticipateTournamentProperty.Value; }
		set { this.isShowParticipateTournamentProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<bool> isShowTournamentTableProperty = new Slash.Unity.DataBind.Core.Data.Property<bool>();
	public bool IsShowTournamentTable
	{
		get { return this.isShowTournamentTableProperty.Value; }
		set { this.isShowTournamentTableProperty.Value = value; }
	}

	/// <summary>
	/// Daily quests heading: Init sets the plain localized name, and SetDailyQuestTime replaces it
	/// with the time-left label plus the remaining time.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Property<string> textDailyQuestsTitleProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string TextDailyQuestsTitle
	{
		get { return this.textDailyQuestsTitleProperty.Value; }
		set { this.textDailyQuestsTitleProperty.Value = value; }
	}

	/// <summary>
	/// Badge texts set by the notification count methods; a count of zero or less leaves an empty
	/// string.
	/// </summary>
	private readonly Slash.Unity.DataBind.Core.Data.Property<string> textDailyQuestsNotificationsProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string TextDailyQuestsNotifications
	{
		get { return this.textDailyQuestsNotificationsProperty.Value; }
		set { this.textDailyQuestsNotificationsProperty.Value = value; }
	}

	private readonly Slash.Unity.DataBind.Core.Data.Property<string> textAchievementsNotificationsProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();
	public string TextAchievementsNotifications
	{
		get { return this.textAchievementsNotificationsProperty.Value; }
		set { this.textAchievementsNotificationsProperty.Value = value; }
	}


	/// <summary>
	/// DOTween id given to both the delayed call and the inner scroll tween in MoveCupsScroll, so
	/// one Kill by this id stops whichever is pending or running.
	/// </summary>
	private string CUPS_MOVE_TWEEN_ID = "cups.move.tween.id";
	/// <summary>
	/// Scroll offset of the local player's table row, with -1 meaning no row found;
	/// AddItemsTableCupsMenu resets it and OnTournamentTableItemCreated sets it when the player's
	/// row is created.
	/// </summary>
	private float _thisPlayerItemPositionY = -1;
	/// <summary>
	/// Height of the player's row as laid out, taken from its RectTransform and used as the height
	/// of every row in the scroll calculation.
	/// </summary>
	private float _thisPlayerItemHeight = 0;
	/// <summary>
	/// Number of real data rows in the current table, not counting the empty padding rows.
	/// </summary>
	private int _tournamentTablesCount;
	/// <summary>
	/// Tournament shown in the table; decides whether the finished table scrolls to the player's
	/// row.
	/// </summary>
	private TournamentId _currentTournamentId;


	/// <summary>
	/// Build buffer for table rows; InitTournamentTable clears it before filling, so place numbers
	/// start at 1 on each rebuild.
	/// </summary>
	private List<ItemsTableCupsDataLobby> _listTableTournament = new List<ItemsTableCupsDataLobby>();


	/// <summary>
	/// Resets the screen to its starting state: chat and cups buttons opaque, achievements and
	/// daily quests buttons shown by argument, video ad button hidden, last tournament panels off
	/// and the table on.
	/// </summary>
	public void Init(bool isShowAchievementsButton, bool isShowDailyQuestsButton)
	{
		this.IsAutoselectInputField = !Application.isMobilePlatform;

		this.ChatButtonAlpha = 1f;
		this.CupsButtonAlpha = 1f;
		this.AchievementsButtonAlpha = isShowAchievementsButton ? 1f : 0f;
		this.DailyQuestsButtonAlpha = isShowDailyQuestsButton ? 1f : 0f;
		this.VideoAdButtonAlpha = 0f;

		this.IsShowLastTournament = false;
		this.IsShowParticipateTournament = false;
		this.IsNoLastTournamentResult = false;
		this.IsShowTournamentTable = true;
		// The "{0}" format only wraps the localized string; ToUpper applies to the whole result.
		this.TextDailyQuestsTitle = string.Format("{0}", Localization.CheckKey("TK_DAILY_QUESTS_NAME")).ToUpper();
	}

	/// <summary>
	/// Rebuilds the achievement list from scratch in the given order, so an empty list leaves the
	/// collection empty. Each item is filled by InitAchievementItem, the same routine
	/// UpdateAchievement uses, so items built here and items refreshed later look alike.
	/// </summary>
	public void InitAchievements(List<IAchievement> achievementsList)
	{
		this.AchievementsItems.Clear();

		foreach (IAchievement achievement in achievementsList)
		{
			AchievementItemContextData achievementContextItem = new AchievementItemContextData();

			InitAchievementItem(achievement, achievementContextItem);
			
			this.AchievementsItems.Add(achievementContextItem);
		}
	}

	

	/// <summary>
	/// Rebuilds the daily quest list from scratch in the given order, filling each item through
	/// InitQuestItem.
	/// </summary>
	public void InitDailyQuests(List<IQuest> questsList)
	{
		this.ItemsDailyQuest.Clear();

		foreach (IQuest quest in questsList)
		{
			QuestItemContextData questContextItem = new QuestItemContextData();

			InitQuestItem(quest, questContextItem);

			this.ItemsDailyQuest.Add(questContextItem);
		}
	}

	/// <summary>
	/// The heading becomes the localized time-left label followed by the given time, all
	/// uppercased, and the timer text gets the same time uppercased. The timer icon flag is only
	/// ever raised here, so it stays on after the first call.
	/// </summary>
	public void SetDailyQuestTime(string time)
	{
		this.TextDailyQuestsTitle = string.Format("{0} {1}", Localization.CheckKey("TK_DAILY_QUESTS_TIME_LEFT_NAME"), time).ToUpper();
		this.DailyQuestTimerText = time.ToUpper();
		if (!this.IsShowDailyQuestTimerIcon)
		{
			this.IsShowDailyQuestTimerIcon = true;
		}
	}
	

	/// <summary>
	/// Refreshes one existing achievement item in place, matched by event id, so the bound view
	/// updates without rebuilding the list. An achievement that is not in the list is ignored, not
	/// added.
	/// </summary>
	public void UpdateAchievement(IAchievement achievement)
	{
		AchievementItemContextData achievementContextItem = this.AchievementsItems.Find ((a) => a.AchievementEventId == achievement.GetEventId ());

		if (achievementContextItem == null) 
		{
			return;
		}

		InitAchievementItem(achievement, achievementContextItem);
	}

	


	/// <summary>
	/// Both counts are shown through Utils.SweetMoney, and the bar value is their float ratio: 3
	/// complete of 12 gives 0.25.
	/// </summary>
	public void UpdateAchievementsProgress(int completeAchievementsCount, int maxAchievementsCount)
	{
		this.TextAchievementsProgressAmount = string.Format("{0} / {1}", Utils.SweetMoney(completeAchievementsCount), Utils.SweetMoney(maxAchievementsCount));
		this.AchievementsProgressValue = (float)completeAchievementsCount/(float)maxAchievementsCount;
	}

	/// <summary>
	/// Sets up the cup lock panel. Every lock type except LowLevelCups marks the cup locked,
	/// NotInSquad also marks the squad lock, and the rank level lock is turned off. Chevron and
	/// rank progress are only updated for non-squad locks, so a NotInSquad call keeps the previous
	/// values.
	/// </summary>
	public void SetCupLock(TournamentLockType tournmaentLockType, int currentRankPoints, int needRankPoints, string lockTitleText, Sprite chevronSprite)
	{
		this.IsShowLevelLock = false;
		this.IsLockedCup = tournmaentLockType != TournamentLockType.LowLevelCups;
		this.IsLockedBeforeSquad = tournmaentLockType == TournamentLockType.NotInSquad;

		this.LockPanelTitleText = lockTitleText;
		if (!this.IsLockedBeforeSquad)
		{
			this.LockedChevronSprite = chevronSprite;
			
			// 150 current of 600 needed gives 0.25 and the text "150/600"; unlike
			// SetRankLevelLock, the numbers here are not passed through SweetMoney.
			this.LockedCupNeedExpSlider = (float)currentRankPoints / (float)needRankPoints;
			this.LockedCupNeedExpText = string.Format("{0}/{1}", currentRankPoints, needRankPoints);
		}
	}

	/// <summary>
	/// Shows the rank level lock with its own title, chevron and progress: 300 of 1200 points gives
	/// 0.25, with both numbers formatted by SweetMoney. IsLockedCup and IsLockedBeforeSquad are
	/// left unchanged.
	/// </summary>
	public void SetRankLevelLock(string titleText, int currentRankPoints, int needRankPoints, Sprite chevronSprite)
	{
		this.IsShowLevelLock = true;
		this.LockPanelTitleText = titleText;
		this.LockedChevronSprite = chevronSprite;

		this.LockedCupNeedExpSlider = (float)currentRankPoints / (float)needRankPoints;
		this.LockedCupNeedExpText = string.Format("{0}/{1}", Utils.SweetMoney(currentRankPoints), Utils.SweetMoney(needRankPoints));
	}

    /// <summary>
    /// Hides the level lock; the check skips the write when it is already hidden.
    /// </summary>
    public void DisableLevelLock()
    {
        if(this.IsShowLevelLock)
        {
            this.IsShowLevelLock = false;
        }
    }


    /// <summary>
    /// Switches the table header between player columns and squad columns; exactly one of the two
    /// flags is true afterwards.
    /// </summary>
    public void SetupTournamentTableHeader(bool isPlayerTournament)
	{
		if (isPlayerTournament)
		{
			this.IsAllStat = true;
			this.IsSquadStat = false;
		}
		else
		{
			this.IsAllStat = false;
			this.IsSquadStat = true;
		}
	}

    /// <summary>
    /// Chooses one of two no-data panels: the participate prompt when no last tournament is shown,
    /// otherwise the no-result cell. Neither flag is cleared here; Init resets both.
    /// </summary>
    public void ShowTournamentWithoutData()
	{
		//no result for previous tournament
		//so need to show cell with 'no data' text
		if(!this.IsShowLastTournament)
		{
			this.IsShowParticipateTournament = true;
		}
		else
		{
			this.IsNoLastTournamentResult = true;
		}
	}

	/// <summary>
	/// Maps each of the six tournament ids to its top 1, 2 and 3 award ids and rebuilds the three
	/// place lists from them. An id matching no case leaves the lists as they were.
	/// </summary>
	public void AddInfoAwardCup(List<AwardCupData> list, TournamentId tournamentId)
	{
		switch (tournamentId) 
		{
		case TournamentId.PLAYER_DAY_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_day_players_top1, AwardId.award_day_players_top2, AwardId.award_day_players_top3);
			break;
		case TournamentId.SQUAD_DAY_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_day_squads_top1, AwardId.award_day_squads_top2, AwardId.award_day_squads_top3);
			break;
		case TournamentId.PLAYER_MONTH_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_month_players_top1, AwardId.award_month_players_top2, AwardId.award_month_players_top3);
			break;
		case TournamentId.SQUAD_MONTH_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_month_squads_top1, AwardId.award_month_squads_top2, AwardId.award_month_squads_top3);
			break;
		case TournamentId.PLAYER_WEEK_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_week_players_top1, AwardId.award_week_players_top2, AwardId.award_week_players_top3);
			break;
		case TournamentId.SQUAD_WEEK_TOURNAMENT:
			SetInfoAwardCup(list, AwardId.award_week_squads_top1, AwardId.award_week_squads_top2, AwardId.award_week_squads_top3);
			break;
		}
	}
	
	/// <summary>
	/// Builds six cup buttons in a fixed order: player day, month and week, then squad day, month
	/// and week. Each starts unselected with the inactive black color. A tournament the model
	/// reports as existing shows its league cup sprite in white, otherwise the default cup in grey.
	/// The timer text comes out as "--:--", because the 00 format specifiers have no effect on
	/// string arguments.
	/// </summary>
	public void InitTournamentsButtons(TournamentsModel tournamentsModel)
	{
		List<ButtonCapsItemDataLobby> list = new List<ButtonCapsItemDataLobby>();
		TournamentId type;
		
		type = TournamentId.PLAYER_DAY_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK), 
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			IsChooseButton = false, 
			LabelText = Localization.CheckKey("TK_ALLDAYCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--") 
		});

		type = TournamentId.PLAYER_MONTH_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK), 
			IsChooseButton = false, 
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			LabelText = Localization.CheckKey("TK_ALLMONTHCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--")  
		});

		type = TournamentId.PLAYER_WEEK_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK), 
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			IsChooseButton = false, 
			LabelText = Localization.CheckKey("TK_ALLWEEKCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--") 
		});

		type = TournamentId.SQUAD_DAY_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK), 
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			IsChooseButton = false, 
			LabelText = Localization.CheckKey("TK_SQUADDAYCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--")  
		});

		type = TournamentId.SQUAD_MONTH_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK), 
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			IsChooseButton = false, 
			LabelText = Localization.CheckKey("TK_SQUADMONTHCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--") 
		});

		type = TournamentId.SQUAD_WEEK_TOURNAMENT;
		list.Add(new ButtonCapsItemDataLobby 
		{ 
			TypeTournament = type, 
			ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK),
            Icon = tournamentsModel.IsTournamentExist(type) ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(type, tournamentsModel.GetLeagueCupType(type)) : LobbySceneManager.Instance.spritesLobbyContainer.CupDefault,
            IconColor = tournamentsModel.IsTournamentExist(type) ? Color.white : Color.grey,
			IsChooseButton = false, 
			LabelText = Localization.CheckKey("TK_SQUADWEEKCUP_NAME"), 
			TimerText = string.Format("{0:00}:{1:00}", "--", "--") 
		});

		// Copies the list into the bound collection as fresh items, replacing any previous
		// buttons.
		AddItemsButtonCupsMenu(list);
	}

	/// <summary>
	/// Once data for a tournament arrives, its button switches to the cup sprite for the league in
	/// groupData, shown in white. With no matching button the call does nothing.
	/// </summary>
	public void UpdateTournamentButtonItem(TournamentData tournamentData)
	{
		ButtonCapsItemDataLobby buttonItem = ItemsButtonCupsMenu.Find((bData) => bData.TypeTournament == tournamentData.tournamentId);
		if (buttonItem == null)
		{
			return;
		}

		LeagueCupType leagueCupType = Utils.GetCupLeagueTypeById(tournamentData.groupData.leagueId);
		buttonItem.Icon = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupSprite(tournamentData.tournamentId, leagueCupType);
		buttonItem.IconColor = Color.white;
	}

	/// <summary>
	/// Marks only buttons whose TypeTournament equals type as chosen with the normal blue color;
	/// all others are reset to inactive black, so the previous selection is cleared in the same
	/// pass.
	/// </summary>
	public void SelectTournamentButton(TournamentId type)
	{
		foreach (ButtonCapsItemDataLobby buttonItem in ItemsButtonCupsMenu)
		{
			buttonItem.ColorButton = Utils.ColorForObject(TypeColors.UNACTIVE_BLACK);
			buttonItem.IsChooseButton = false;
			if (buttonItem.TypeTournament == type)
			{
				buttonItem.ColorButton = Utils.ColorForObject(TypeColors.NORMAL_BLUE);
				buttonItem.IsChooseButton = true;
			}
			
			ButtonCapsItemDataLobby buttonsMenu = ItemsButtonCupsMenu.Find((f) => f.TypeTournament == buttonItem.TypeTournament);
			if (buttonsMenu != null)
			{
				buttonsMenu.ColorButton = buttonItem.ColorButton;
				buttonsMenu.IsChooseButton = buttonItem.IsChooseButton;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the table in order: clear the buffer, fill it with player rows or squad rows
	/// according to isPlayerGroup, update the league title, then push the rows into the bound
	/// collection. The list's element type, TopPlayerData or TopSquadData, picks the
	/// AddListTableTournaments overload.
	/// </summary>
	public void InitTournamentTable(TournamentData tournamentData)
	{
		_listTableTournament.Clear();
		if (tournamentData.isPlayerGroup)
		{
			AddListTableTournaments(tournamentData.topPlayersList, tournamentData.tournamentId, tournamentData.groupData.leagueId, tournamentData.isActual);
		}
		else
		{
			AddListTableTournaments(tournamentData.topSquadsList, tournamentData.tournamentId, tournamentData.groupData.leagueId, tournamentData.isActual);
		}
		
		// Passes the data so the title uses the league from groupData when it is present.
		SetupLeagueTitle(tournamentData.tournamentId, tournamentData);
		
		AddItemsTableCupsMenu(tournamentData.tournamentId, _listTableTournament);
            
		this.IsShowTournamentTable = true;
	}

	/// <summary>
	/// With group data, the heading sprite comes from the tournament and league id and the name
	/// text is left as it was. Without it, the sprite and uppercased label are copied from the
	/// matching cup button. If neither is available, nothing changes.
	/// </summary>
	public void SetupLeagueTitle(TournamentId tournamentId, TournamentData tournamentData = null)
	{
		ButtonCapsItemDataLobby buttonItem = ItemsButtonCupsMenu.Find((item) => item.TypeTournament == tournamentId);

		if (tournamentData != null && tournamentData.groupData != null)
		{
            LeagueSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentData.tournamentId, tournamentData.groupData.leagueId);
		}
		else if (buttonItem != null)
		{
			LeagueSprite = buttonItem.Icon;
			LeagueNameText = string.Format("{0}", buttonItem.LabelText.ToUpper());
		}
	}

	/// <summary>
	/// Selects the player tab; the colors are computed from the flags just set, so the player
	/// button turns blue and the clan button grey.
	/// </summary>
	public void ClickTopPlayers()
	{
		IsTopClans = false;
		IsTopPlayers = true;
		
		ColorButtonTopsPlayer = IsTopPlayers ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
		ColorButtonTopsClan =  IsTopClans ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
		// Uses the text of the TK_ALLWEEKCUP_NAME key, the same key as the weekly player cup
		// button.
		ChoosedTopTitle = string.Format("{0}", Localization.CheckKey("TK_ALLWEEKCUP_NAME").ToUpper());
	}

	public void ClickTopClans()
	{
		IsTopClans = true;
		IsTopPlayers = false;

		ColorButtonTopsPlayer = IsTopPlayers ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
		ColorButtonTopsClan =  IsTopClans ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
		// Uses the text of the TK_SQUADWEEKCUP_NAME key, the same key as the weekly squad cup
		// button.
		ChoosedTopTitle = string.Format("{0}", Localization.CheckKey("TK_SQUADWEEKCUP_NAME").ToUpper());
	}

	


	/// <summary>
	/// Rebuilds the sub menu tabs in list order, with labels lowercased, grey text, none chosen,
	/// and locked tabs marked through IsClose.
	/// </summary>
	public void AddItemSubMenu(List<TabsSubMenu> listTabSubMenu)
	{
		this.ItemsSubMenu.Clear ();

		foreach (TabsSubMenu tabSubMenu in listTabSubMenu) 
		{
			this.ItemsSubMenu.Add (new SubMenuContextData () 
			{ 
				Id = tabSubMenu.idTab,
				IdS = tabSubMenu.idContainer,
				Label = tabSubMenu.nameTab.ToLower (),
				ColorText = Color.gray,
				IsClose = tabSubMenu.isLocked,
				IsChoose = false,
				TabType = tabSubMenu.TabType
			});
		}
	}

	/// <summary>
	/// Every item whose Id equals IDItem becomes chosen with white text, and all others become
	/// unchosen with the 60 alpha white; an id matching nothing leaves every tab unchosen.
	/// </summary>
	public void SetColorSubmenu(int IDItem)
	{
		foreach (var item in this.ItemsSubMenu) 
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
    /// Splits clans by place: Number above 1 goes to ItemsTopClans, and anything else, 1 and below,
    /// goes to ItemsFirstTopClans. The local player's clan is gold yellow and the others white.
    /// Both lists are cleared first, so each call replaces the previous ranking.
    /// </summary>
    public void AddItemTopClans(List<TopClansInfo> topClans)
    {
        this.ItemsFirstTopClans.Clear();
        this.ItemsTopClans.Clear();

        foreach (TopClansInfo topClan in topClans) 
        {
			if (topClan.Number > 1){
	            this.ItemsTopClans.Add(
	                new TopClansContextData 
	                { 
	                    IdClan = topClan.ID,
	                    Number = string.Format("{0}", topClan.Number),
	                    NameClan = topClan.NameClan,
						ColorText = topClan.IsMyClan ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : Color.white,
						Avatar = topClan.Avatar
	                }
	            );
			} else {
				this.ItemsFirstTopClans.Add(
					new TopClansContextData 
					{ 
						IdClan = topClan.ID,
						Number = string.Format("{0}", topClan.Number),
						NameClan = topClan.NameClan,
						ColorText = topClan.IsMyClan ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : Color.white,
						Avatar = topClan.Avatar
					}
				);
			}
        }
    }

    /// <summary>
    /// Same split as AddItemTopClans but for players; the row flagged IsIm is gold yellow, and Rang
    /// fills the rank.
    /// </summary>
    public void AddItemTopPlayers(List<TopPlayersInfo> topPlayers)
    {
        this.ItemsFirstTopPlayers.Clear();
        this.ItemsTopPlayers.Clear();

		// The count check only skips the loop; an empty list still leaves both collections
		// cleared.
		if (topPlayers.Count > 0) 
		{
			foreach (TopPlayersInfo topPlayer in topPlayers) 
			{
				if (topPlayer.Number > 1) {
		            itemsTopPlayers.Add(
		                new TopPlayersContextData 
		                { 
		                    IdPlayer = topPlayer.ID,
		                    Number = string.Format("{0}", topPlayer.Number),
		                    NamePlayer = topPlayer.NamePlayer,
		                    Alias = topPlayer.Alias,
							ColorText = topPlayer.IsIm ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : Color.white,
							Rank = topPlayer.Rang,
							Avatar = topPlayer.Avatar
		                }
		            );
				} else {
					itemsFirstTopPlayers.Add(
						new TopPlayersContextData 
						{ 
							IdPlayer = topPlayer.ID,
							Number = string.Format("{0}", topPlayer.Number),
							NamePlayer = topPlayer.NamePlayer,
							Alias = topPlayer.Alias,
							ColorText = topPlayer.IsIm ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : Color.white,
							Rank = topPlayer.Rang,
							Avatar = topPlayer.Avatar
						}
					);
				}
			}
		}
    }


	/// <summary>
	/// Turns the count into badge text: 3 gives "3", and zero or a negative count gives an empty
	/// string.
	/// </summary>
	public void SetAchievementsIconNotificationsCount(int count)
	{
		TextAchievementsNotifications = count > 0 ? string.Format("{0}", count) : string.Empty;
	}

	public void SetDailyQuestsIconNotificationsCount(int count)
	{
		TextDailyQuestsNotifications = count > 0 ? string.Format("{0}", count) : string.Empty;
	}

	/// <summary>
	/// For the local player's own messages, the name, avatar and squad come from current local data
	/// rather than from the message. Fresh messages are stamped with the current local time. Cached
	/// ones use the message's Unix millisecond time. A single new message (isRememberMessage) scrolls
	/// the chat down to it; a history batch scrolls once after the whole batch.
	/// </summary>
	public void ShowPublicMessage(msgs message, bool isHistoryMessage = false, bool isRememberMessage = true)
	{
		// Starts from the sender's squad name in the message; for the local player it is replaced
		// by the squad model's state below.
		bool hasSquad = !string.IsNullOrEmpty(message.squadName);

		// Messages whose uid matches the local player's id take name, active avatar and squad from
		// current local data, so even older history messages show the player's current values.
		if (GameEnvironment.Instance.Player.GetData().id == message.uid)
		{
			hasSquad = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad();
			SquadData squad = GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data;
			// History messages convert message.time, in Unix milliseconds, to local clock time;
			// live own messages use the device clock instead. A time of 3,600,000 adds one hour to
			// the Unix start before conversion.
			string timeStr = isHistoryMessage ? Utils.GetUnixStartTime().AddMilliseconds(message.time).ToLocalTime().ToString("HH:mm") : DateTime.Now.ToString("HH:mm");

            // With a squad, the name is prefixed by the squad name in angle brackets: squad A and
            // player B give "<A>B". Own messages use the blue text and info colors.
            this.ItemChatMessage.Add(
                new PublicChatMessageData
                {
                    Name = string.Format("{0}", hasSquad ? string.Format("<{0}>{1}", squad.name, GameEnvironment.Instance.Player.GetData().name) : GameEnvironment.Instance.Player.GetData().name),
                    AvatarIcon = Utils.GetPlayerAvatarById(GameEnvironment.Instance.Player.GetActiveAvatarId()),
					SquadIcon = hasSquad ? Utils.GetSquadEmblemById(GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data.avatar) : null,
                    Message = message.text,
                    Time = timeStr,
                    MessageTextColor = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
                    MessageInfoColor = Utils.ColorForObject(TypeColors.MESSAGE_INFO_ALPHA_BLUE)
                }
            );
        }
		else
		{
			// Other senders always use the message's own timestamp, whether live or from history.
			string timeStr = Utils.GetUnixStartTime().AddMilliseconds(message.time).ToLocalTime().ToString("HH:mm");

            // The name prefix depends on hasSquad, while the squad icon is looked up from
            // message.squadAvatar in every case; the grey colors set these rows apart from the
            // player's own.
            this.ItemChatMessage.Add(
                new PublicChatMessageData
                {
                    Name = string.Format("{0}", hasSquad ? string.Format("<{0}>{1}", message.squadName, message.name) : message.name),
                    Message = message.text,
 					AvatarIcon = Utils.GetPlayerAvatarById(message.avatar),
					SquadIcon = Utils.GetSquadEmblemById(message.squadAvatar),
                    Time = timeStr,
                    MessageTextColor = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_GRAY),
                    MessageInfoColor = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_ALPHA_GRAY)
                }
            );				
		}

		if (isRememberMessage)
		{
			LobbySceneManager.Instance.GetPublicChatMessage();
		}
	}

	/// <summary>
	/// Adds each cached message as a history message in list order, then makes one
	/// LobbySceneManager call after the loop, even for an empty list.
	/// </summary>
	public void ShowCachedPublicMessages(List<msgs> msgsList)
	{
		foreach (var message in msgsList)
		{
			ShowPublicMessage(message, true, false);
		}

		LobbySceneManager.Instance.GetPublicChatMessage();
	}
	
	
	
	/// <summary>
	/// Inverts both tab flags, so a screen with players selected ends with clans selected, then
	/// recolors the two buttons from the new flags.
	/// </summary>
	private void SwitchTops()
	{
		IsTopClans = !IsTopClans;
		IsTopPlayers = !IsTopPlayers;
		
		ColorButtonTopsPlayer = IsTopPlayers ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
		ColorButtonTopsClan =  IsTopClans ? Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE) : Color.grey;
	}

	/// <summary>
	/// Clears the three place lists, finds each place's award data by id, and adds one line per
	/// reward kind with a positive value, in the order money, gold, tickets. A place whose award id
	/// is missing stays empty. First place with money 5000, gold 0 and tickets 2 yields two lines:
	/// money, then tickets.
	/// </summary>
	private void SetInfoAwardCup(List<AwardCupData> list, AwardId first, AwardId second, AwardId thirth)
	{
		this.ItemsFirstPlaceAward.Clear();
		this.ItemsSecondPlaceAward.Clear();
		this.ItemsThirthPlaceAward.Clear();

		AwardCupData firstData = list.Find(f => f.id == first);
		AwardCupData secondData = list.Find(f => f.id == second);
		AwardCupData thirthData = list.Find(f => f.id == thirth);

        // Colors and middle resolution icons are fetched once and shared by all three places.
        Color colorBonusReal = Utils.ColorResourses(AwardType.realBonus);
		Color colorBonusMoney = Utils.ColorResourses(AwardType.moneyBonus);
		Color colorTickets = Utils.ColorResourses(AwardType.ticketsBonus);

        Sprite iconBonusGold = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
        Sprite iconBonusMoney = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
        Sprite iconTickets = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.ticketsBonus, ResourceIconResolution.Middle);

		if (firstData != null)
		{
            if (firstData.valueMoney > 0)
            {
                ItemsFirstPlaceAward.Add(
                    new NoSpecialContextTextData { Title = Utils.SweetMoney(firstData.valueMoney), Color = colorBonusMoney, Icon = iconBonusMoney }
                );
            }
            if (firstData.valueGold > 0)
            {
                ItemsFirstPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(firstData.valueGold), Color = colorBonusReal, Icon = iconBonusGold });
            }
            if (firstData.valueTickects > 0)
            {
                ItemsFirstPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(firstData.valueTickects), Color = colorTickets, Icon = iconTickets });
            }
        }

		if (secondData != null)
		{
			if (secondData.valueMoney > 0)
			{
				ItemsSecondPlaceAward.Add(
					new NoSpecialContextTextData { Title = Utils.SweetMoney(secondData.valueMoney), Color = colorBonusMoney, Icon = iconBonusMoney }
				);
			}
			if (secondData.valueGold > 0)
			{
				ItemsSecondPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(secondData.valueGold), Color = colorBonusReal, Icon = iconBonusGold });
			}
			if (secondData.valueTickects > 0)
			{
				ItemsSecondPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(secondData.valueTickects), Color = colorTickets, Icon = iconTickets });
			}
		}

		if (thirthData != null)
		{
			if (thirthData.valueMoney > 0)
			{
				ItemsThirthPlaceAward.Add(
					new NoSpecialContextTextData { Title = Utils.SweetMoney(thirthData.valueMoney), Color = colorBonusMoney, Icon = iconBonusMoney }
				);
			}
			if (thirthData.valueGold > 0)
			{
                ItemsThirthPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(thirthData.valueGold), Color = colorBonusReal, Icon = iconBonusGold });
			}
			if (thirthData.valueTickects > 0)
			{
				ItemsThirthPlaceAward.Add(new NoSpecialContextTextData { Title = Utils.SweetMoney(thirthData.valueTickects), Color = colorTickets, Icon = iconTickets });
			}
		}
	}

	/// <summary>
	/// Replaces the bound table with copies of the given rows and resets the scroll tracking state
	/// for the new table.
	/// </summary>
	private void AddItemsTableCupsMenu(TournamentId cupsType, List<ItemsTableCupsDataLobby> listTableCups)
	{
		this.ItemsTableCupsMenu.Clear();

		// Counts data rows only, taken before any padding rows are added.
		_tournamentTablesCount = listTableCups.Count;

		_currentTournamentId = cupsType;
		// Back to the not-found marker, so a player row from the previous table cannot drive the
		// scroll.
		_thisPlayerItemPositionY = -1f;
		// Stops any scroll animation still pending from the previous table before new rows arrive.
		if (DOTween.IsTweening(CUPS_MOVE_TWEEN_ID))
		{
			DOTween.Kill(CUPS_MOVE_TWEEN_ID);
		}

		foreach (ItemsTableCupsDataLobby tabsData in listTableCups)
        {
            // Each data row is added with OnTournamentTableItemCreated as callback, which receives
            // the created GameObject; padding rows below are added without it.
            ItemsTableCupsMenu.Add(
                new ItemsTableCupsDataLobby
                {
                    IsAllStats = tabsData.IsAllStats,
					IsSquadStats = tabsData.IsSquadStats,
                    NamePlayer = tabsData.NamePlayer,
                    ItemColor = tabsData.ItemColor,
					NameSquad = tabsData.NameSquad,
					Number = tabsData.Number,
					Points = tabsData.Points,
					IdPlayer = tabsData.IdPlayer,
					RankIcon = tabsData.RankIcon,
					AvatarIcon = tabsData.AvatarIcon,
					IsCupPlace = tabsData.IsCupPlace,
					CupIcon = tabsData.CupIcon,
					EmblemIcon = tabsData.EmblemIcon,
					IsEmpty = false
                }, OnTournamentTableItemCreated);
		}

		// 4 data rows add 6 empty rows for 10 in total; 10 or more data rows add none.
		if (_tournamentTablesCount < MIN_TOURNAMENT_TABLE_ROWS_COUNT)
		{
			int emptyRowsCount = MIN_TOURNAMENT_TABLE_ROWS_COUNT - _tournamentTablesCount;
			for (int i = 0; i < emptyRowsCount; i++)
			{
				ItemsTableCupsMenu.Add(CreateEmptySlot());
			}
		}
	}

	private ItemsTableCupsDataLobby CreateEmptySlot()
	{
		return new ItemsTableCupsDataLobby()
		{
			IsEmpty = true
		};
	}
    /// <summary>
    /// Per-row callback: reads the row's bound context back from its ContextHolder and, if the
    /// row's IdPlayer is the local player's id, records its height and scroll offset. Once the
    /// bound collection's count reaches one less than the data row count, it runs the scroll step.
    /// </summary>
    private void OnTournamentTableItemCreated(GameObject itemTabGO)
    {
		if (itemTabGO == null)
		{
			Debug.LogErrorFormat("OnTournamentTableItemCreated. Added object is null!");
			return;
		}

		ItemsTableCupsDataLobby tabsData = (ItemsTableCupsDataLobby)itemTabGO.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>().Context;
		RectTransform itemTransform = itemTabGO.GetComponent<RectTransform>();
		if (itemTransform != null && tabsData.IdPlayer == GameEnvironment.Instance.Player.GetData().id)
		{
			_thisPlayerItemHeight = itemTransform.rect.height;
			// The offset is (Count + 1) row heights, using the count when the callback runs, or 0
			// when the table holds 5 rows or fewer: Count 8 and height 40 give 360.
			_thisPlayerItemPositionY = ItemsTableCupsMenu.Count > 5 ? (ItemsTableCupsMenu.Count + 1) * _thisPlayerItemHeight : 0;
		}

		if (ItemsTableCupsMenu.Count >= _tournamentTablesCount - 1)
		{
			OnFinishCreatingTournamentTables();
		}
	}

	/// <summary>
	/// Scrolls toward the player's row only in a player tournament with no level lock or cup lock
	/// and with a row found at a positive offset. In every other case the table is set to 1, and
	/// outside that branch any running scroll tween is killed first.
	/// </summary>
	private void OnFinishCreatingTournamentTables()
	{
		if (GameEnvironment.Instance.TournamentsModel.IsPlayerTournament(_currentTournamentId)
			&& !IsShowLevelLock && !IsLockedCup)
		{
			if (_thisPlayerItemPositionY > 0)
			{
				// The target is 1 minus the row center's share of the total data height: offset
				// 360, height 40 and 20 rows give 1 - (360 - 20) / 800 = 0.575.
				float scrollValue = 1 - ((_thisPlayerItemPositionY - _thisPlayerItemHeight * 0.5f)/(_thisPlayerItemHeight * _tournamentTablesCount));
				MoveCupsScroll(scrollValue);
			}
			else
			{
				ScrollTableValue = 1f;
			}
		}
		else
		{
			if (DOTween.IsTweening(CUPS_MOVE_TWEEN_ID))
			{
				DOTween.Kill(CUPS_MOVE_TWEEN_ID);
			}
			ScrollTableValue = 1f;
		}
	}

	/// <summary>
	/// Jumps to 1 at once, then after a 0.5 second delay animates from 1 to scrollValue over 0.5
	/// seconds, writing each step to ScrollTableValue.
	/// </summary>
	private void MoveCupsScroll(float scrollValue)
	{
		ScrollTableValue = 1f;
		DOVirtual.DelayedCall(0.5f, () => DOVirtual.Float(1f, scrollValue, 0.5f, (float val) => 
		                                                  {
			ScrollTableValue = val;
		}).SetId(CUPS_MOVE_TWEEN_ID)).SetId(CUPS_MOVE_TWEEN_ID);

	}
    /// <summary>
    /// Copies each button into a new item, so the bound collection holds its own instances rather
    /// than the caller's list items.
    /// </summary>
    private void AddItemsButtonCupsMenu(List<ButtonCapsItemDataLobby> listButtons)
    {
        this.ItemsButtonCupsMenu.Clear();

        foreach (ButtonCapsItemDataLobby buttonsMenu in listButtons)
        {
            this.ItemsButtonCupsMenu.Add(
                new ButtonCapsItemDataLobby
                {
                    ColorButton = buttonsMenu.ColorButton,
                    Icon = buttonsMenu.Icon,
                    IconColor = buttonsMenu.IconColor,
                    IsChooseButton = buttonsMenu.IsChooseButton,
                    LabelText = buttonsMenu.LabelText,
                    TimerText = buttonsMenu.TimerText,
                    TypeTournament = buttonsMenu.TypeTournament
                }
            );
        }
    }

	/// <summary>
	/// Appends one row per squad with a place number counted from 1; only the row at place 1 gets
	/// the cup flag and league cup icon. The local player's squad, matched by squad id, is gold
	/// yellow and uses the emblem from the squad model. Others are white, or the 75 alpha white
	/// when isActual is false.
	/// </summary>
	private void AddListTableTournaments(List<TopSquadData> listSquad, TournamentId tournamentId, string leagueId, bool isActual)
	{
        var player = GameEnvironment.Instance.Player;
        CustomPlayerDatas myPlayer = player.GetData();
		foreach (TopSquadData squad in listSquad)
		{
			// The index comes from the buffer's current size, which InitTournamentTable clears
			// first, so places run 1, 2, 3 in list order.
			int index = _listTableTournament.Count + 1;
			bool isCupPlace = index <= 1;
            bool isMySquad = String.Equals(myPlayer.squad, squad.squadId);
			_listTableTournament.Add(new ItemsTableCupsDataLobby 
			{ 
				IdPlayer = squad.squadId,
				NameSquad = squad.squadName,
				ItemColor = isMySquad ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : (isActual ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA75)),
				NamePlayer = string.Empty,
				IsAllStats = false,
				IsSquadStats = true,
				Number = string.Format("{0}", _listTableTournament.Count + 1),
				Points = Utils.SweetMoney(squad.score),
				EmblemIcon = Utils.GetSquadEmblemById(isMySquad ? GameEnvironment.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data.avatar : squad.squadAvatar),
				IsCupPlace = isCupPlace,
				CupIcon = isCupPlace ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId, leagueId) : null
			});
		}
	}

	/// <summary>
	/// Player rows follow the squad overload's numbering, cup place and colors. For the local
	/// player's row, squad name, avatar and emblem come from current local data. For others they
	/// come from TopPlayerData, with no emblem when squadName is empty.
	/// </summary>
	private void AddListTableTournaments(List<TopPlayerData> listTops, TournamentId tournamentId, string leagueId, bool isActual)
	{
        var player = GameEnvironment.Instance.Player;
        CustomPlayerDatas myPlayer = player.GetData();
		// Squad state is read once before the loop and reused for every row.
		var squadModel = GameEnvironment.Instance.LobbyModel.SquadLobbyModel;
		bool haveSquad = squadModel.IsHaveSquad();

		foreach (TopPlayerData top in listTops)
		{
			int index = _listTableTournament.Count + 1;
			bool isCupPlace = index <= 1;
			// The rank icon is chosen from both level and skill rating, and IsAllStats selects the
			// player column layout for the row.
			_listTableTournament.Add(new ItemsTableCupsDataLobby 
			{ 
				IdPlayer = top.accountId,
				NamePlayer = top.name,
				NameSquad = myPlayer.id == top.accountId ? (haveSquad ? squadModel.GetMySquadLobbyData().data.name : string.Empty) : top.squadName,
				AvatarIcon = Utils.GetPlayerAvatarById(myPlayer.id == top.accountId ? player.GetActiveAvatarId() : top.avatar),
				Points = Utils.SweetMoney(top.score),
				ItemColor = myPlayer.id == top.accountId ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : (isActual ? Color.white : Utils.ColorForObject(TypeColors.WHITE_ALFA75)),
				IsAllStats = true,
				IsSquadStats = false,
				RankIcon = Utils.GetRankIconByLevel(top.level, top.skillRating),
				EmblemIcon = myPlayer.id == top.accountId ? (haveSquad ? Utils.GetSquadEmblemById(squadModel.GetMySquadLobbyData().data.avatar) : null) : (String.IsNullOrEmpty(top.squadName) ? null : Utils.GetSquadEmblemById(top.squadAvatar)),
				IsCupPlace = isCupPlace,
				Number = string.Format("{0}", _listTableTournament.Count + 1),
				CupIcon = isCupPlace ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId, leagueId) : null
			});
		}
	}
	
	/// <summary>
	/// Fills an item from an achievement. Exactly one state holds: done, reward ready to take, or
	/// in progress. Progress is read only in the last state, and otherwise stays at 0 with empty
	/// text.
	/// </summary>
	private void InitAchievementItem(IAchievement achievement, AchievementItemContextData achievementContextItem)
	{
		bool isDone = achievement.IsDone ();
		bool isShowTakeButton = !isDone ? achievement.IsTakeReward () : false;
		bool isShowInfoBlock = !isDone && !isShowTakeButton;

		int rewardMoney = achievement.GetRewardMoney ();
		int rewardGold = achievement.GetRewardReal ();
		int rewardTickets = achievement.GetRewardTickets ();
		int rewardExp = achievement.GetRewardExp ();
		
		int currentProgress = isShowInfoBlock ? achievement.GetCurrentProgress () : 0;
		int nextLevelProgress = achievement.GetNextLevelProgress ();
		
		int currentLevel = achievement.GetLevel ();
		int maxLevel = achievement.GetMaxLevel ();
		// Shows the level being worked toward: level 2 of max 5 shows 3, level 0 shows 1, and at
		// max level 5 the value 6 is clamped to 5.
		int currentDisplayedLevel = Mathf.Clamp (currentLevel + 1, 1, maxLevel);

		List<string> unlockItem = achievement.GetUnlocks ();
		
		achievementContextItem.AchievementEventId = achievement.GetEventId ();
		
		achievementContextItem.NameAchiev = string.Format ("{0} {1}", 
		                                                               Utils.GetTextFirstUpper (Localization.CheckKey (achievement.GetName ())),
		                                                               Utils.ToRoman (currentDisplayedLevel));
		
		// The localized description is a format string that receives the next level's target as
		// {0}.
		achievementContextItem.DescAchiev = string.Format (Localization.CheckKey (achievement.GetDescription ()), nextLevelProgress);
		achievementContextItem.AchievementIcon = null;

		// 30 of 120 gives 0.25 and "30 / 120" through SweetMoney.
		achievementContextItem.MyProgressAchiev = isShowInfoBlock ? (float)currentProgress / (float)nextLevelProgress : 0;
		achievementContextItem.TitleProgressAchiev = isShowInfoBlock ? string.Format ("{0} / {1}", Utils.SweetMoney (currentProgress), Utils.SweetMoney (nextLevelProgress)) : string.Empty;
		
		achievementContextItem.MoneyCount = rewardMoney;
		achievementContextItem.GoldCount = rewardGold;
		achievementContextItem.TicketsCount = rewardTickets;
		achievementContextItem.ExpCount = rewardExp;
		
		// A reward of zero gets an empty text, while the raw counts above are always stored.
		achievementContextItem.TextMoneyCount = rewardMoney > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardMoney)) : string.Empty;
		achievementContextItem.TextGoldCount = rewardGold > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardGold)) : string.Empty;
		achievementContextItem.TextTicketsCount = rewardTickets > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardTickets)) : string.Empty;
		achievementContextItem.TextExpCount = rewardExp > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardExp)) : string.Empty;
		
		achievementContextItem.IsDone = isDone;
		achievementContextItem.IsShowTakeButton = isShowTakeButton;
		// The wait button is reset to hidden on every fill or refresh.
		achievementContextItem.IsShowWaitButton = false;
		
		achievementContextItem.FillStars (currentLevel, maxLevel);
		
		// Unlock names are rebuilt each time. Ids are resolved first as weapons, then as armor,
		// and an unresolved id keeps the "NotExist" label while still keeping its ItemId.
		achievementContextItem.AchievementUnlockItems.Clear ();
		if (unlockItem != null && unlockItem.Count > 0)
		{
			IStaticData staticData = GameEnvironment.Instance.StaticData;
			
			foreach (var item in unlockItem)
			{
				string titleUnlockItem = "NotExist";
				WeaponBalanceData notExistWeaponData = staticData.GetWeaponDataFromID(item);
				
				if (notExistWeaponData != null)
				{
					titleUnlockItem = Localization.CheckKey(notExistWeaponData.name);
				}
				else
				{
					ArmoryBalanceData armoryData = staticData.GetArmorDataFromID(item);
					if (armoryData != null)
					{
						titleUnlockItem = Localization.CheckKey(armoryData.name);
					}
				}
				
				
				achievementContextItem.AchievementUnlockItems.Add(new AchievementUnlockItemData { TextUnlockItemName = string.Format("{0}", titleUnlockItem), ItemId = item });
			}
		}
	}
	
	/// <summary>
	/// Same three-state logic and reward texts as InitAchievementItem, but using quest level
	/// values, with no display name, icon or unlock list, and with stars from the quest's current
	/// and max level.
	/// </summary>
	private void InitQuestItem(IQuest quest, QuestItemContextData questContextItem)
	{
		bool isDone = quest.IsDone ();
		bool isShowTakeButton = !isDone ? quest.IsTakeReward () : false;
		bool isShowInfoBlock = !isDone && !isShowTakeButton;
		
		int rewardMoney = quest.GetRewardMoney ();
		int rewardGold = quest.GetRewardReal ();
		int rewardTickets = quest.GetRewardTickets ();
		int rewardExp = quest.GetRewardExp ();
		
		int currentLevelValue = isShowInfoBlock ? quest.GetCurrentLevelValue () : 0;
		int nextLevelValue = quest.GetNextLevelValue ();
		
		questContextItem.QuestId = quest.GetId ();
		questContextItem.QuestEventId = quest.GetEventId ();
		
		questContextItem.DescAchiev = string.Format (Localization.CheckKey (quest.GetDescription ()), nextLevelValue);
		
		// 5 of 20 gives 0.25 and "5 / 20"; done or ready-to-take quests show 0 and empty text.
		questContextItem.MyProgressAchiev = isShowInfoBlock ? (float)currentLevelValue / (float)nextLevelValue : 0;
		questContextItem.TitleProgressAchiev = isShowInfoBlock ? string.Format ("{0} / {1}", Utils.SweetMoney (currentLevelValue), Utils.SweetMoney (nextLevelValue)) : string.Empty;
		
		questContextItem.MoneyCount = rewardMoney;
		questContextItem.GoldCount = rewardGold;
		questContextItem.TicketsCount = rewardTickets;
		questContextItem.ExpCount = rewardExp;
		
		questContextItem.TextMoneyCount = rewardMoney > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardMoney)) : string.Empty;
		questContextItem.TextGoldCount = rewardGold > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardGold)) : string.Empty;
		questContextItem.TextTicketsCount = rewardTickets > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardTickets)) : string.Empty;
		questContextItem.TextExpCount = rewardExp > 0 ? string.Format ("{0}", Utils.SweetMoney (rewardExp)) : string.Empty;
		
		questContextItem.IsDone = isDone;
		questContextItem.IsShowTakeButton = isShowTakeButton;
		questContextItem.IsShowWaitButton = false;
		
		questContextItem.FillStars (quest.GetCurrentLevel(), quest.GetMaxLevel());
	}
}
