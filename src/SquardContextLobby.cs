/*
 * Backs the squad lobby screen with data-bind properties and collections that bound views read.
 * Callers push server data in through the public methods. UpdateInformationsSquad fills the squad
 * header, CollectInfoSquad appends member rows one at a time, AddJoinRequestItems and
 * RemoveJoinRequest keep the numbered request list, and the two chat methods append messages.
 * Sub-menu tabs are rebuilt by AddItemSubMenu and then highlighted by SetColorSubmenu. IsCreator
 * is read when request rows are built, so it has to be set before AddJoinRequestItems runs for the
 * buttons to match. ChangeLanguage re-runs the localized title and the locked-squad check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;

public class SquardContextLobby : BaseStateContextLobby
{
    private readonly Collection<SquardMemberData> items = new Collection<SquardMemberData>();

    public Collection<SquardMemberData> Items
    {
        get { return this.items; }
    }

    private readonly Collection<PanelSquadMemberInfoData> itemMembers = new Collection<PanelSquadMemberInfoData>();

    /// <summary>
    /// Filled only by CollectInfoSquad, which appends rows and numbers them from the current count.
    /// Nothing in this class clears it, so callers must clear it before rebuilding the member list.
    /// </summary>
    public Collection<PanelSquadMemberInfoData> ItemMebers
    {
        get { return this.itemMembers; }
    }

    private readonly Collection<JoinSquadRequestContextLobby> joinRequestItems = new Collection<JoinSquadRequestContextLobby>();
    
    /// <summary>
    /// Rows are numbered from 1 in list order. RemoveJoinRequest renumbers them after a removal, so
    /// the numbers stay consecutive.
    /// </summary>
    public Collection<JoinSquadRequestContextLobby> JoinRequestItems
    {
        get { return joinRequestItems; }
    }

    private readonly Collection<PanelFoundSquadData> foundSquad = new Collection<PanelFoundSquadData>();
    public Collection<PanelFoundSquadData> FoundSquad
    {
        get { return this.foundSquad; }
    }
    
    private readonly Collection<PanelFoundSquadData> itemsRecommendedSquad = new Collection<PanelFoundSquadData>();
    public Collection<PanelFoundSquadData> ItemsRecommendedSquad
    {
        get { return this.itemsRecommendedSquad; }
    }

    private readonly Property<sbyte> indicatorWindowProperty = new Property<sbyte>();

    public sbyte IndicatorWindow
    {
        get { return this.indicatorWindowProperty.Value; }
        set { this.indicatorWindowProperty.Value = value; }
    }

    private readonly Collection<SquadChatMessageData> itemChatMessage = new Collection<SquadChatMessageData>();

    public Collection<SquadChatMessageData> ItemChatMessage
    {
        get { return this.itemChatMessage; }
    }
    
    private readonly Property<string> playersSquadNameProperty = new Property<string>();

    public string PlayersSquadName
    {
        get { return this.playersSquadNameProperty.Value; }
        set { this.playersSquadNameProperty.Value = value; }
    }
    
    private readonly Property<string> playersSquadDescProperty = new Property<string>();

    public string PlayersSquadDesc
    {
        get { return this.playersSquadDescProperty.Value; }
        set { this.playersSquadDescProperty.Value = value; }
    }
    
    private readonly Property<Sprite> squadEmblemIconProperty = new Property<Sprite>();

    public Sprite SquadEmblemIcon
    {
        get { return this.squadEmblemIconProperty.Value; }
        set { this.squadEmblemIconProperty.Value = value; }
    }
  
    private readonly Property<string> playersSquadMembersCountProperty = new Property<string>();

    public string PlayersSquadMembersCount
    {
        get { return this.playersSquadMembersCountProperty.Value; }
        set { this.playersSquadMembersCountProperty.Value = value; }
    }
    
    private readonly Property<string> playersSquadMembersOnlineProperty = new Property<string>();

    public string PlayersSquadMembersOnline
    {
        get { return this.playersSquadMembersOnlineProperty.Value; }
        set { this.playersSquadMembersOnlineProperty.Value = value; }
    }
    
    private readonly Property<string> playersSquadPointsWeekProperty = new Property<string>();

    public string PlayersSquadPointsWeek
    {
        get { return this.playersSquadPointsWeekProperty.Value; }
        set { this.playersSquadPointsWeekProperty.Value = value; }
    }
    
    private readonly Property<string> playersSquadPointsTotalProperty = new Property<string>();

    public string PlayersSquadPointsTotal
    {
        get { return this.playersSquadPointsTotalProperty.Value; }
        set { this.playersSquadPointsTotalProperty.Value = value; }
    }
    
    private readonly Property<string> squadWorldRatingProperty = new Property<string>();

    public string SquadWorldRating
    {
        get { return squadWorldRatingProperty.Value; }
        set { squadWorldRatingProperty.Value = value; }
    }
    
    private readonly Property<string> newNameSquadProperty = new Property<string>();

    public string NewNameSquad
    {
        get { return this.newNameSquadProperty.Value; }
        set { this.newNameSquadProperty.Value = value; }
    }
    
    private readonly Property<Color> colorIconProperty = new Property<Color>();

    public Color ColorIcon
    {
        get { return this.colorIconProperty.Value; }
        set { this.colorIconProperty.Value = value; }
    }
    
    private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();

    public Collection<SubMenuContextData> ItemsSubMenu
    {
        get { return this.itemsSubMenu; }
    }
    
    private readonly Property<bool> isClanProperty = new Property<bool>();

    public bool IsClan
    {
        get { return this.isClanProperty.Value; }
        set { this.isClanProperty.Value = value; }
    }
    
    private readonly Property<bool> isCreatorProperty = new Property<bool>();

    public bool IsCreator
    {
        get { return this.isCreatorProperty.Value; }
        set { this.isCreatorProperty.Value = value; }
    }
    
    private readonly Property<bool> isLockedProperty = new Property<bool>();

    public bool IsLocked
    {
        get { return this.isLockedProperty.Value; }
        set { this.isLockedProperty.Value = value; }
    }
    
    private readonly Property<string> lockedSquadTextProperty = new Property<string>();

    public string LockedSquadText
    {
        get { return this.lockedSquadTextProperty.Value; }
        set { this.lockedSquadTextProperty.Value = value; }
    }
    
    private readonly Property<float> lockedSquadExpSliderProperty = new Property<float>();
    
    public float LockedSquadExpSlider
    {
        get { return this.lockedSquadExpSliderProperty.Value; }
        set { this.lockedSquadExpSliderProperty.Value = value; }
    }
    
    private readonly Property<string> lockedSquadExpTextProperty = new Property<string>();
    
    public string LockedSquadExpText
    {
        get { return this.lockedSquadExpTextProperty.Value; }
        set { this.lockedSquadExpTextProperty.Value = value; }
    }
    
    private readonly Property<Sprite> lockedSquadChevronSpriteProperty = new Property<Sprite>();

    public Sprite LockedSquadChevronSprite
    {
        get { return this.lockedSquadChevronSpriteProperty.Value; }
        set { this.lockedSquadChevronSpriteProperty.Value = value; }
    }
    
    /// <summary>
    /// The int Id of the tab that SetColorSubmenu highlights is passed in separately; this property
    /// is not read by any method here.
    /// </summary>
    private readonly Property<int> currentTabProperty = new Property<int>();

    public int CurrentTab
    {
        get { return this.currentTabProperty.Value; }
        set { this.currentTabProperty.Value = value; }
    }
    
    private readonly Property<int> createSquadPriceProperty = new Property<int>();

    public int CreateSquadPrice
    {
        get { return this.createSquadPriceProperty.Value; }
        set { this.createSquadPriceProperty.Value = value; }
    }
    
    private readonly Property<int> increaseSquadPriceProperty = new Property<int>();

    public int IncreaseSquadPrice
    {
        get { return this.increaseSquadPriceProperty.Value; }
        set { this.increaseSquadPriceProperty.Value = value; }
    }

    private readonly Property<int> changeSquadNamePriceProperty = new Property<int>();

    public int ChangeSquadNamePrice
    {
        get { return changeSquadNamePriceProperty.Value; }
        set { changeSquadNamePriceProperty.Value = value; }
    }

    private readonly Property<int> increaseSizeAmountProperty = new Property<int>();

    public int IncreaseSizeAmount
    {
        get { return increaseSizeAmountProperty.Value; }
        set { increaseSizeAmountProperty.Value = value; }
    }

    /// <summary>
    /// True once the squad's capacity has reached the configured maximum size, as computed in
    /// UpdateInformationsSquad.
    /// </summary>
    private readonly Property<bool> isSquadExpandedMaxProperty = new Property<bool>();

    public bool IsSquadExpandedMax
    {
        get { return this.isSquadExpandedMaxProperty.Value; }
        set { this.isSquadExpandedMaxProperty.Value = value; }
    }
    
    
    private readonly Property<bool> needToShowFindResultsProperty = new Property<bool>();

    public bool NeedToShowFindResults
    {
        get { return this.needToShowFindResultsProperty.Value; }
        set { this.needToShowFindResultsProperty.Value = value; }
    }


    private readonly Property<bool> isChatSystemMessageProperty = new Property<bool>();

    public bool IsChatSystemMessage
    {
        get { return this.isChatSystemMessageProperty.Value; }
        set { this.isChatSystemMessageProperty.Value = value; }
    }
    
    private readonly Property<bool> isWaitingForServerProperty = new Property<bool>();

    public bool IsWaitingForServer
    {
        get { return isWaitingForServerProperty.Value; }
        set { isWaitingForServerProperty.Value = value; }
    }
    
    private readonly Property<bool> isAutoselectInputChatProperty = new Property<bool>();

    public bool IsAutoselectInputChat
    {
        get { return this.isAutoselectInputChatProperty.Value; }
        set { this.isAutoselectInputChatProperty.Value = value; }
    }

    private readonly Property<string> titleSquadEmblemProperty = new Property<string>();

    public string TitleSquadEmblem
    {
        get { return this.titleSquadEmblemProperty.Value; }
        set { this.titleSquadEmblemProperty.Value = value; }
    }

    private readonly Property<Sprite> imageSquadCupProperty = new Property<Sprite>();

    public Sprite ImageSquadCup
    {
        get { return this.imageSquadCupProperty.Value; }
        set { this.imageSquadCupProperty.Value = value; }
    }

    private readonly Property<float> buttonCreateAlphaProperty = new Property<float>();

    public float ButtonCreateAlpha {
        get { return buttonCreateAlphaProperty.Value; }
        set { buttonCreateAlphaProperty.Value = value; }
    }
    
    private readonly Property<int> closedSquadPriceProperty = new Property<int>();

    public int ClosedSquadPrice
    {
        get { return closedSquadPriceProperty.Value; }
        set { closedSquadPriceProperty.Value = value; }
    }
    
    private readonly Property<string> buyCloseSquadTextProperty = new Property<string>();

    public string BuyCloseSquadText
    {
        get { return this.buyCloseSquadTextProperty.Value; }
        set { this.buyCloseSquadTextProperty.Value = value; }
    }

    private readonly Property<bool> isBoughtClosedSquadTypeProperty = new Property<bool>();

    public bool IsBoughtClosedSquadType
    {
        get { return this.isBoughtClosedSquadTypeProperty.Value; }
        set { this.isBoughtClosedSquadTypeProperty.Value = value; }
    }

    private readonly Property<string> squadTypeTextProperty = new Property<string>();

    public string SquadTypeText
    {
        get { return this.squadTypeTextProperty.Value; }
        set { this.squadTypeTextProperty.Value = value; }
    }

    /// <summary>
    /// Kept equal to whether JoinRequestItems has any rows by every method here that changes that
    /// collection.
    /// </summary>
    private readonly Property<bool> isShowJoinRequestsTableProperty = new Property<bool>();

    public bool IsShowJoinRequestsTable
    {
        get { return this.isShowJoinRequestsTableProperty.Value; }
        set { this.isShowJoinRequestsTableProperty.Value = value; }
    }

    // Methods
    
    public override StateTypeLobby State { get { return StateTypeLobby.SquardContextLobby; } }

    /// <summary>
    /// Replaces the recommended list with the given entries in their given order. The same objects
    /// are added, not copies, and an empty list leaves the collection empty.
    /// </summary>
    public void AddItemRecommended(List<PanelFoundSquadData> listRecomm)
    {
        this.ItemsRecommendedSquad.Clear();
        foreach (PanelFoundSquadData panelFoundSquad in listRecomm)
            ItemsRecommendedSquad.Add(panelFoundSquad);
    }
    
    public void ClearItemRecommended()
    {
        this.ItemsRecommendedSquad.Clear();
    }

    /// <summary>
    /// Rebuilds the sub-menu from the tab definitions, with every entry gray and unselected.
    /// SetColorSubmenu must run afterwards to mark one tab as chosen.
    /// </summary>
    public void AddItemSubMenu(List<TabsSubMenu> listTabsSubMenu)
    {
        ItemsSubMenu.Clear();
        foreach (TabsSubMenu forSubMenu in listTabsSubMenu)
        {
            itemsSubMenu.Add(new SubMenuContextData()
            {
                Id          = forSubMenu.idTab,
                IdS         = forSubMenu.idContainer,
                Label       = forSubMenu.nameTab,
                ColorText   = Color.gray,
                IsClose     = false,
                IsChoose    = false,
                TabType     = forSubMenu.TabType
            });
        }
    }

    /// <summary>
    /// Replaces all request rows with the given list. Number is a 1-based string from the
    /// pre-increment, so the third request shows "3". The table flag is set from the list count
    /// before the loop, so an empty list hides the table. IsShowButtons copies IsCreator at build
    /// time and is not updated if IsCreator changes later.
    /// </summary>
    public void AddJoinRequestItems(List<SquadJoinRequestData> requestDataList)
    {
        JoinRequestItems.Clear();
        var number = 0;
        IsShowJoinRequestsTable = requestDataList.Count > 0;
        foreach (SquadJoinRequestData requestData in requestDataList)
        {
            JoinRequestItems.Add(new JoinSquadRequestContextLobby()
            {
                Number           =  string.Format("{0}", ++number),
                PlayerName       =  requestData.name,
                PlayerAvatarIcon =  Utils.GetPlayerAvatarById(requestData.avatar),
                PlayerRankIcon   =  Utils.GetRankIconByLevel(requestData.level , requestData.elo),
                UID              =  requestData.accountId,
                IsShowButtons    =  IsCreator
            });
        }
    }

    /// <summary>
    /// Removes every row whose UID matches, so duplicate entries for one account all go. The loop
    /// looks the row up again on each pass and stops when none is left.
    /// </summary>
    public void RemoveJoinRequest(string UID)
    {
        while (JoinRequestItems.Find(item => item.UID.Equals(UID)) != null) {
            JoinRequestItems.Remove(JoinRequestItems.Find(item => item.UID.Equals(UID)));
        }
        
        // The assignment inside the condition updates the table flag and also decides whether to
        // renumber. For example, with rows 1, 2 and 3, removing row 2 leaves two rows, renumbered
        // 1 and 2. Removing the last row sets the flag false and skips renumbering.
        if (IsShowJoinRequestsTable = JoinRequestItems.Count > 0)
        {
            var number = 0;
            foreach (JoinSquadRequestContextLobby requestContext in JoinRequestItems)
            {
                requestContext.Number =  string.Format("{0}", ++number);
            }
        }
    }

    /// <summary>
    /// Empties the request list and hides the table in one step, without the per-UID search.
    /// </summary>
    public void RemoveAllJoinRequests()
    {
        JoinRequestItems.Clear();
        IsShowJoinRequestsTable = false;
    }

    /// <summary>
    /// Appends a message the local player sent. The avatar comes from the player's active avatar
    /// rather than from any server data. The time stamp is the device's current local clock as
    /// "HH:mm", and the blue colors set it apart from received messages.
    /// </summary>
    public void AddMyMessageSquadChat(string name, string chatMessage)
    {
        ItemChatMessage.Add(new SquadChatMessageData()
        {
            Name               = name,
            Message            = chatMessage,
            AvatarIcon         = Utils.GetPlayerAvatarById(MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetActiveAvatarId()),
            Time               = DateTime.Now.ToString("HH:mm"),
            IsSystem           = false,
            MessageTextColor   = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_BLUE),
            MessageInfoColor   = Utils.ColorForObject(TypeColors.MESSAGE_INFO_ALPHA_BLUE)
        });
    }
    /// <summary>
    /// Appends a message received from the server. pDate is converted to local time before
    /// formatting as "HH:mm". For system messages the text is treated as a localization key and the
    /// avatar is left null. Every message added here uses the gray colors, whether or not it is a
    /// system message.
    /// </summary>
    public void AddMessageSquadChat(msgs message, DateTime pDate)
    {
        ItemChatMessage.Add(new SquadChatMessageData(){
            Name               = message.name,
            Message            = message.isSystem ? Localization.CheckKey(message.text) : message.text,
            AvatarIcon         = message.isSystem ? null : Utils.GetPlayerAvatarById(message.avatar),
            Time               = pDate.ToLocalTime().ToString("HH:mm"),
            IsSystem           = message.isSystem,
            MessageTextColor   = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_GRAY),
            MessageInfoColor   = Utils.ColorForObject(TypeColors.MESSAGE_TEXT_ALPHA_GRAY)});
    }
    /// <summary>
    /// Marks the tab with this id white and chosen, and dims all others to WHITE_ALFA60. If no Id
    /// matches, every tab ends up unselected. If several tabs share the id, all of them are marked
    /// chosen.
    /// </summary>
    public void SetColorSubmenu(int idTab)
    {
        foreach (SubMenuContextData subMenuContext in ItemsSubMenu)
        {
            if (subMenuContext.Id == idTab)
            {
                subMenuContext.ColorText  = Color.white;
                subMenuContext.IsChoose   = true;
            }
            else
            {
                subMenuContext.IsChoose   = false;
                subMenuContext.ColorText  = Utils.ColorForObject(TypeColors.WHITE_ALFA60);
            }
        }
    }

    /// <summary>
    /// Replaces the search results with the given entries in the same order, using the same objects
    /// rather than copies.
    /// </summary>
    public void AddFoundSquad(List<PanelFoundSquadData> list)
    {
        FoundSquad.Clear();
        foreach (PanelFoundSquadData panelFoundSquad in list)
            FoundSquad.Add(panelFoundSquad);
    }
    

    /// <summary>
    /// Appends one member row and does not check for an existing row with the same uid. The rank
    /// text is the commander key only when rank is exactly "master", and every other value gets the
    /// soldier key. The Number is the count before adding plus one, so with two rows already
    /// present the new row shows "3".
    /// </summary>
    public void CollectInfoSquad(SquadUserData user, bool isCreator, string myId)
    {
        string rank;
        if (user.rank == "master") rank = Localization.CheckKey("TK_SQUADRANK_COMMANDER_NAME");
        else rank = Localization.CheckKey("TK_SQUADRANK_SOLDIER_NAME");
        
        ItemMebers.Add(new PanelSquadMemberInfoData()
        {
            IdPlayer            = user.uid,
            IsOnline            = user.online == 1,
            Number              = string.Format("{0}", ItemMebers.Count+1),
            PlayerName          = string.Format("{0}", user.name),
            PlayerAlias         = string.Format("{0}", Localization.CheckKey("TK_SQUADRANK_PRIVATE_NAME")),
            PlayerRank          = string.Format("{0}", rank),
            WeeklyRank          = string.Format("{0}", user.weekPoints),
            SummaryRank         = string.Format("{0}", user.totalPoints),
            UID                 = user.uid,
            PlayerAvatarIcon    = Utils.GetPlayerAvatarById(user.uid == myId ? MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetActiveAvatarId() : user.avatar),
            PlayerRankIcon      = Utils.GetRankIconByLevel(user.level, user.skillRating),
            CanBeExcluded       = isCreator && user.uid != myId
        });
    }

    /// <summary>
    /// Copies the price and size values from the squad settings into the bound properties. The
    /// purchase views read them from here.
    /// </summary>
    public void SetDefaultValues(Squad squad)
    {
        CreateSquadPrice = squad.createPrice;
        IncreaseSquadPrice = squad.increaseSizePrice;
        ChangeSquadNamePrice = squad.renamePrice;
        IncreaseSizeAmount = squad.increaseSizeAmount;
    }

    /// <summary>
    /// Fills the locked-squad values only while the player's rank level is below the configured
    /// squad unlock level. If the player already meets that level, these properties keep whatever
    /// they held before.
    /// </summary>
    private void CheckLockedSquad()
    {
        int unlockLevel = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.
            GetSettings().lobby.unlockLevelSquad;
        int playerLevel = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel();
        if (playerLevel < unlockLevel)
        {
            int rankPoints = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetAllRankPoints();
            
            RanksBalanceData nextLevelData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.
                GetRanksDataFromLvl(unlockLevel);
            
            LockedSquadText = string.Format("{0} {1}", Localization.CheckKey("TK_NEEDRANK_NAME").ToUpper(), unlockLevel);
            LockedSquadChevronSprite = Utils.GetRankIconByLevel(unlockLevel);
            // Progress toward the unlock rank, found by dividing the player's total rank points by
            // the exp of the unlock level's rank data. For example, 1500 points against 3000 exp
            // gives 0.5.
            LockedSquadExpSlider = (float) rankPoints / (float) nextLevelData.exp;
            LockedSquadExpText =
                $"{Utils.SweetMoney(rankPoints)}/{Utils.SweetMoney(nextLevelData.exp)}";

        }
    }

    /// <summary>
    /// Re-localizes the emblem title and re-runs the locked check, so the locked text is rebuilt in
    /// the current language.
    /// </summary>
    public void ChangeLanguage()
    {
        TitleSquadEmblem = string.Format("{0}:", Localization.CheckKey("TK_SQUADEMBLEM_NAME"));
        CheckLockedSquad();
    }

    /// <summary>
    /// Does nothing when squadData is null, so the header keeps its previous values. Otherwise it
    /// rebuilds every header field from the squad data, the member list and the squad settings.
    /// </summary>
    public void UpdateInformationsSquad(SquadData squadData, List<SquadUserData> members, Squad squadSettings)
    {
        if (squadData != null)
        {
            PlayersSquadName = string.Format("{0}", squadData.name);
            var isDescriptionEmpty = string.IsNullOrEmpty(squadData.description);
            // Only the exact type string "open" counts as open, and any other value is shown as
            // closed. This text is used twice below, lower-cased for SquadTypeText and upper-cased
            // inside BuyCloseSquadText.
            var openOrCloseSquad = string.Format("{0}",
                squadData.type.Equals("open") ? Localization.CheckKey("TK_SQUADTYPE_OPENED_NAME") : Localization.CheckKey("TK_SQUADTYPE_CLOSED_NAME"));
            
            PlayersSquadDesc =
                string.Format("{0}", isDescriptionEmpty ? Localization.CheckKey("TK_SQUADINITSLOGAN_NAME") : squadData.description);
            // Shows the server's member and capacity fields, so 7 members in a squad of 10 reads
            // "7/10", whatever the length of the members list.
            PlayersSquadMembersCount =
                string.Format("{0}/{1}", squadData.members, squadData.capacity);
            
            // Counts the entries with online == 1 in the members list. An empty list gives 0.
            PlayersSquadMembersOnline =
                string.Format("{0}", members.Count != 0
                    ? members.FindAll(f => f.online == 1).Count
                    : 0);
            
            
            PlayersSquadPointsWeek = string.Format("{0}", squadData.weekPoints);
            PlayersSquadPointsTotal =
                string.Format("{0}", squadData.totalPoints);
            
            SquadEmblemIcon =
                Utils.GetSquadEmblemById(squadData.avatar);
            
            SquadTypeText = string.Format("{0}",
                openOrCloseSquad).ToLower();
            
            IsBoughtClosedSquadType = squadData.closedTypeBought;
            
            BuyCloseSquadText =
                string.Format("{0}: {1}", Localization.CheckKey("TK_SQUAD_TYPE_NAME"), openOrCloseSquad).ToUpper();
            
            ClosedSquadPrice = squadSettings.closedTypePrice;
            // Reaching the limit exactly counts as maxed, so a capacity of 20 against a maxSize of
            // 20 is true.
            IsSquadExpandedMax = squadData.capacity >= squadSettings.maxSize;
            
            // The rating label and the cup image both use the league id from the tournaments
            // model, not a value from squadData.
            var currentLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel
                .GetLeagueId();
            
            SquadWorldRating = string.Format("{0}", Localization.CheckKey(
                MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetLeagueById(currentLeagueId).name
            ).ToUpper());
            
            ImageSquadCup = 
                LobbySceneManager.Instance
                    .spritesLobbyContainer.GetTournamentCupByLeagueId(
                        tournamentId: TournamentId.SQUAD_WEEK_TOURNAMENT,
                        leagueId: currentLeagueId);
        }
    }

    /// <summary>
    /// Updates only the count text, in the same "members/capacity" form, for example "8/10". It
    /// does not recompute IsSquadExpandedMax.
    /// </summary>
    public void UpdateCapacitySquad(int countPlayers, int capacity)
    {
        PlayersSquadMembersCount = string.Format("{0}/{1}", countPlayers, capacity);
    }

    /// <summary>
    /// Swaps just the emblem sprite, using the same lookup as UpdateInformationsSquad, so the other
    /// header fields stay as they are.
    /// </summary>
    public void RefreshSquadEmblem(string emblemId)
    {
        SquadEmblemIcon = Utils.GetSquadEmblemById(emblemId);
    }
}
