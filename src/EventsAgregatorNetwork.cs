/*
 * Builds one object for each network event type, hands most of them a room string, and indexes a
 * subset by name so that other code can find the event that matches an incoming message name.
 * RegisterEvents must run before anything else: until then every event property and the
 * eventsResponse map are null. The method works in three phases. It first replaces the map, then
 * creates every event instance, and finally adds 93 of the 104 instances to the map under their
 * own Name. The other 11 are kept only in their properties and cannot be found by name.
 */
using System.Collections.Generic;
using Network.Events;

public class EventsAgregatorNetwork
{
    /// <summary>
    /// Maps each registered event's Name to that same instance, which is also held in the matching
    /// property below. It holds 93 entries once RegisterEvents finishes. A name that was never
    /// added, such as the Name of ShotEvent, is not a key, so TryGetValue returns false and the
    /// indexer throws KeyNotFoundException. The private setter stops callers from swapping the map,
    /// but its contents can still be changed through the returned reference.
    /// </summary>
    public IDictionary<string, IResponse> eventsResponse { get; private set; }
    
    /// <summary>
    /// Every event property has a private setter, so RegisterEvents is the only place that assigns
    /// them. Each one reads null before the first call. A second call builds new instances, so any
    /// reference a caller kept from the earlier call no longer matches what the properties and the
    /// map hold.
    /// </summary>
    public UpdateUsernameEvent          UpdateUserNameEvent                 { get; private set; }
    public StaticBalanceEvent           StaticBalanceEvent                  { get; private set; }
    public CustomPlayerEvent            CustomPlayerEvent                   { get; private set; }
    public PlayersDataEvent             PlayersDataEvent                    { get; private set; }
    /// <summary>
    /// StartNightVisionEvent is declared among the parameterless events but is built with the
    /// battle string and registered in the map. Its type must therefore implement IResponse, as the
    /// Add call would not compile otherwise.
    /// </summary>
    public StartNightVisionEvent        StartNightVisionEvent               { get; private set; }
    public ReviveBroadcastEvent         ReviveBroadcastEvent                { get; private set; }
    public ThrowGrenadeBroadcastEvent   ThrowGrenadeBroadcastEvent          { get; private set; }
    public ChangePositionBroadcastEvent ChangePositionBroadcastEvent        { get; private set; }
    public GameOverBroadcastEvent       GameOverBroadcastEvent              { get; private set; }
    public VoteBroadcastEvent           VoteBroadcastEvent                  { get; private set; }
    public ShotBroadcastEvent           ShotBroadcastEvent                  { get; private set; }
    public ResponseStatsEvent           ResponseStatsEvent                  { get; private set; }
    public HitEnemyBroadcastEvent       HitEnemyBroadcastEvent              { get; private set; }
    public SpawnBonusBroadcastEvent     SpawnBonusBroadcastEvent            { get; private set; }
    public HitBonusBroadcastEvent       HitBonusBroadcastEvent              { get; private set; }
    public AwardBattleEvent             AwardBattleEvent                    { get; private set; }
    public ExecutePaymentEvent          ExecutePaymentEvent                 { get; private set; }
    public KickYouFromSquadsEvent       KickYouFromSquadsEvent              { get; private set; }
    public SquadEmblemChangedEvent      SquadEmblemChangedEvent             { get; private set; }
    public SquadEmblemBoughtEvent       SquadEmblemBoughtEvent              { get; private set; }
    public SquadMessageBroadcastEvent   SquadMessageBroadcastEvent          { get; private set; }
    public PublicMessageBroadcastEvent  PublicMessageBroadcastEvent         { get; private set; }
    /// <summary>
    /// ShotEvent and the four properties after it belong to the 11 instances that RegisterEvents
    /// creates but never adds to eventsResponse. They can be reached only through these properties.
    /// </summary>
    public ShotEvent                    ShotEvent                           { get; private set; }
    public NewRoundVoteEvent            NewRoundVoteEvent                   { get; private set; }
    public LeaveEvent                   LeaveEvent                          { get; private set; }
    public ReviveEvent                  ReviveEvent                         { get; private set; }
    public RequestStatsEvent            RequestStatsEvent                   { get; private set; }
    public DisableBotsEvent             DisableBotsEvent                    { get; private set; }
    public StartPublicMessagingEvent    StartPublicMessagingEvent           { get; private set; }
    public SendPublicMessageEvent       SendPublicMessageEvent              { get; private set; }
    public StopPublicMessagingEvent     StopPublicMessagingEvent            { get; private set; }
    public GetSquadMessagesEvent        GetSquadMessagesEvent               { get; private set; }
    public SendSquadMessageEvent        SendSquadMessageEvent               { get; private set; }
    public FinishUpgradeWeaponEvent     FinishUpgradeWeaponEvent            { get; private set; }
    public ForceUpgradeWeaponEvent      ForceUpgradeWeaponEvent             { get; private set; }
    public StartUpgradeWeaponEvent      StartUpgradeWeaponEvent             { get; private set; }
    public SetAvatarEvent               SetAvatarEvent                      { get; private set; }
    public UpdateBannerEvent            UpdateBannerEvent                   { get; private set; }
    public RestoreEnergyEvent           RestoreEnergyEvent                  { get; private set; }
    public WipePlayerEvent              WipePlayerEvent                     { get; private set; }
    public GetPlayerEvent               GetPlayerEvent                      { get; private set; }
    public GetAwardsEvent               GetAwardsEvent                      { get; private set; }
    public BuyWeaponEvent               BuyWeaponEvent                      { get; private set; }
    public SetWeaponEvent               SetWeaponEvent                      { get; private set; }
    public BuyArmoryEvent               BuyArmoryEvent                      { get; private set; }
    public StartUpgradeArmoryEvent      StartUpgradeArmoryEvent             { get; private set; }
    public ForceUpgradeArmoryEvent      ForceUpgradeArmoryEvent             { get; private set; }
    public FinishUpgradeArmoryEvent     FinishUpgradeArmoryEvent            { get; private set; }
    public VipDailyIncomeEvent          VipDailyIncomeEvent                 { get; private set; }
    public RotateEvent                  RotateEvent                         { get; private set; }
    public TargetingEvent               TargetingEvent                      { get; private set; }
    public SetArmoryEvent               SetArmoryEvent                      { get; private set; }
    public BuyAvatarEvent               BuyAvatarEvent                      { get; private set; }
    public BuyEmblemEvent               BuyEmblemEvent                      { get; private set; }
    public BuyWeaponPaintEvent          BuyWeaponPaintEvent                 { get; private set; }
    public BuyArmoryPaintEvent          BuyArmoryPaintEvent                 { get; private set; }
    public CreateSquadEvent             CreateSquadEvent                    { get; private set; }
    public FindSquadEvent               FindSquadEvent                      { get; private set; }
    public SuggestSquadsEvent           SuggestSquadsEvent                  { get; private set; }
    public GetSquadEvent                GetSquadEvent                       { get; private set; }
    public IncreaseSquadEvent           IncreaseSquadEvent                  { get; private set; }
    public UpdateSquadNameEvent         UpdateSquadNameEvent                { get; private set; }
    public JoinSquadEvent               JoinSquadEvent                      { get; private set; }
    public LeaveSquadEvent              LeaveSquadEvent                     { get; private set; }
    public KickSquadEvent               KickSquadEvent                      { get; private set; }
    public UpdateSquadInfoEvent         UpdateSquadInfoEvent                { get; private set; }
    public GetSquadBattlesEvent         GetSquadBattlesEvent                { get; private set; }
    public JoinSquadBattleEvent         JoinSquadBattleEvent                { get; private set; }
    public SetEmblemEvent               SetEmblemEvent                      { get; private set; }
    public AcceptSquadJoinEvent         AcceptSquadJoinEvent                { get; private set; }
    public ApplyToJoinSquadEvent        ApplyToJoinSquadEvent               { get; private set; }
    public CheckSquadJoinRequestEvent   CheckSquadJoinRequestEvent          { get; private set; }
    public DeclineAllSquadJoinEvent     DeclineAllSquadJoinEvent            { get; private set; }
    public DeclineSquadJoinEvent        DeclineSquadJoinEvent               { get; private set; }
    public GetSquadJoinRequestsEvent    GetSquadJoinRequestsEvent           { get; private set; }
    public RespondToSquadJoinRequestEvent RespondToSquadJoinRequestEvent    { get; private set; }
    public NotifyJoinSquadRequestEvent  NotifyJoinSquadRequestEvent         { get; private set; }
    public UpdateSquadTypeEvent         UpdateSquadTypeEvent                { get; private set; }
    public GetPlayerGroupEvent          GetPlayerGroupEvent                 { get; private set; }
    public GetSquadGroupEvent           GetSquadGroupEvent                  { get; private set; }
    public BuyTicketsPackLobbyEvent     BuyTicketsPackLobbyEvent            { get; private set; }
    public BuyTicketsPackBattleEvent    BuyTicketsPackBattleEvent           { get; private set; }
    public SyncClientEvent              SyncClientEvent                     { get; private set; }
    public AwardAchievementEvent        AwardAchievementEvent               { get; private set; }
    public AwardDailyQuestEvent         AwardDailyQuestEvent                { get; private set; }
    public StartBattleEvent             StartBattleEvent                    { get; private set; }
    public ReadyToJoinEvent             ReadyToJoinEvent                    { get; private set; }
    public ThrowGrenadeEvent            ThrowGrenadeEvent                   { get; private set; }
    public ChangePositionEvent          ChangePositionEvent                 { get; private set; }
    public TrackTutorialEvent           TrackTutorialEvent                  { get; private set; }
    public TrackTutorialStepEvent       TrackTutorialStepEvent              { get; private set; }
    public TrackAttributionEvent        TrackAttributionEvent               { get; private set; }
    public AdvEvent                     AdvEvent                            { get; private set; }
    public AdvEnergyEvent               AdvEnergyEvent                      { get; private set; }
    public ReportDownloadTimeEvent      ReportDownloadTimeEvent             { get; private set; }
    public GetNewsEvent                 GetNewsEvent                        { get; private set; }
    public DebugCommandEvent            DebugCommandEvent                   { get; private set; }
    public DebugCommandEvent2           DebugCommandEvent2                  { get; private set; }
    public SubscriptionValidateEvent    SubscriptionValidateEvent           { get; private set; }
    public SubscriptionCanceledEvent    SubscriptionCanceledEvent           { get; private set; }
    public DailyVisitAwardEvent         DailyVisitAwardEvent                { get; private set; }
    public EnableDailyVisitAwardsEvent  EnableDailyVisitAwardsEvent         { get; private set; }
    public SubscriptionEndingEvent      SubscriptionEndingEvent             { get; private set; }
    public GetDailyQuestsEvent          GetDailyQuestsEvent                 { get; private set; }
    
    /// <summary>
    /// Every event that takes a room argument receives one of these three strings unchanged, so
    /// editing one changes the string passed to every event built with it. "The Lobby" goes to most
    /// events. "level" goes to the battle-side events. "Public Chat" goes to exactly two events.
    /// </summary>
    private const string ROOM_LOBBY_NAME = "The Lobby";
    private const string ROOM_BATTLE_NAME_PREFIX = "level";
    private const string ROOM_PUBLIC_CHAT_NAME_PREFIX = "Public Chat";
    
    /// <summary>
    /// Order matters inside this method. The map is created before any Add, and every instance is
    /// created before the Add that reads its Name. Moving an Add above its constructor would make
    /// it read Name from a null property and throw NullReferenceException.
    /// </summary>
    public void RegisterEvents()
    {
        // Each call starts from a fresh empty map rather than reusing the old one. Calling
        // RegisterEvents twice therefore does not throw on keys left from the first call, and
        // entries from an earlier call are dropped together with their old instances.
        eventsResponse = new Dictionary<string, IResponse>();
        
        // base net manager
        StaticBalanceEvent = new StaticBalanceEvent();
        // StaticBalanceEvent, created just above, and every event through
        // NotifyJoinSquadRequestEvent are built without any room string. The room argument in the
        // constructor call, not the heading comment, decides which string an event receives. All
        // of this group is added to the map later on.
        CustomPlayerEvent = new CustomPlayerEvent();
        PlayersDataEvent = new PlayersDataEvent();
        ReviveBroadcastEvent = new ReviveBroadcastEvent();
        ThrowGrenadeBroadcastEvent = new ThrowGrenadeBroadcastEvent();
        ChangePositionBroadcastEvent = new ChangePositionBroadcastEvent();
        GameOverBroadcastEvent = new GameOverBroadcastEvent();
        VoteBroadcastEvent = new VoteBroadcastEvent();
        ShotBroadcastEvent = new ShotBroadcastEvent();
        ResponseStatsEvent = new ResponseStatsEvent();
        HitEnemyBroadcastEvent = new HitEnemyBroadcastEvent();
        SpawnBonusBroadcastEvent = new SpawnBonusBroadcastEvent();
        HitBonusBroadcastEvent = new HitBonusBroadcastEvent();
        AwardBattleEvent = new AwardBattleEvent();
        KickYouFromSquadsEvent = new KickYouFromSquadsEvent();
        SquadEmblemChangedEvent = new SquadEmblemChangedEvent();
        SquadEmblemBoughtEvent = new SquadEmblemBoughtEvent();
        SquadMessageBroadcastEvent = new SquadMessageBroadcastEvent();
        PublicMessageBroadcastEvent = new PublicMessageBroadcastEvent();
        VipDailyIncomeEvent = new VipDailyIncomeEvent();
        SubscriptionCanceledEvent = new SubscriptionCanceledEvent();
        DailyVisitAwardEvent = new DailyVisitAwardEvent();
        SubscriptionEndingEvent = new SubscriptionEndingEvent();
        // RespondToSquadJoinRequestEvent and NotifyJoinSquadRequestEvent take no room string. The
        // other squad-join events, such as AcceptSquadJoinEvent and DeclineSquadJoinEvent, are
        // built with the lobby name further down.
        RespondToSquadJoinRequestEvent = new RespondToSquadJoinRequestEvent();
        NotifyJoinSquadRequestEvent = new NotifyJoinSquadRequestEvent();

        // BATTLE NET MANAGER
        ShotEvent = new ShotEvent(ROOM_BATTLE_NAME_PREFIX);
        // NewRoundVoteEvent, LeaveEvent, RequestStatsEvent and DisableBotsEvent all get "level",
        // as ShotEvent above does. None of these five is added to eventsResponse.
        NewRoundVoteEvent = new NewRoundVoteEvent(ROOM_BATTLE_NAME_PREFIX);
        LeaveEvent = new LeaveEvent(ROOM_BATTLE_NAME_PREFIX);
        RequestStatsEvent = new RequestStatsEvent(ROOM_BATTLE_NAME_PREFIX);
        DisableBotsEvent = new DisableBotsEvent(ROOM_BATTLE_NAME_PREFIX);
        // WipePlayerEvent gets the lobby name even though it sits among the battle events. Like
        // the rest of this block, it never enters the map.
        WipePlayerEvent = new WipePlayerEvent(ROOM_LOBBY_NAME);
        RotateEvent = new RotateEvent(ROOM_BATTLE_NAME_PREFIX);
        TargetingEvent = new TargetingEvent(ROOM_BATTLE_NAME_PREFIX);
        // ThrowGrenadeEvent and ChangePositionEvent stay out of the map. Their broadcast
        // counterparts, ThrowGrenadeBroadcastEvent and ChangePositionBroadcastEvent, are built
        // parameterless and are registered, so a name lookup can reach only the broadcast
        // instances.
        ThrowGrenadeEvent = new ThrowGrenadeEvent(ROOM_BATTLE_NAME_PREFIX);
        ChangePositionEvent = new ChangePositionEvent(ROOM_BATTLE_NAME_PREFIX);
        // ReportDownloadTimeEvent is the last of the 11 unregistered instances. It also receives
        // the lobby name rather than "level".
        ReportDownloadTimeEvent = new ReportDownloadTimeEvent(ROOM_LOBBY_NAME);
        
        // LOBBY NET MANAGER
        UpdateUserNameEvent = new UpdateUsernameEvent(ROOM_LOBBY_NAME);
        
        // ReviveEvent gets "level" although it comes after the lobby heading. Unlike the battle
        // block above, it is registered in the map. UpdateUserNameEvent, just above, gets the
        // lobby name and is the first entry added.
        ReviveEvent = new ReviveEvent(ROOM_BATTLE_NAME_PREFIX);
        // StartPublicMessagingEvent receives the lobby name. SendPublicMessageEvent and
        // StopPublicMessagingEvent on the next two lines are the only events given "Public Chat".
        StartPublicMessagingEvent = new StartPublicMessagingEvent(ROOM_LOBBY_NAME);
        SendPublicMessageEvent = new SendPublicMessageEvent(ROOM_PUBLIC_CHAT_NAME_PREFIX);
        StopPublicMessagingEvent = new StopPublicMessagingEvent(ROOM_PUBLIC_CHAT_NAME_PREFIX);
        GetSquadMessagesEvent = new GetSquadMessagesEvent(ROOM_LOBBY_NAME);
        SendSquadMessageEvent = new SendSquadMessageEvent(ROOM_LOBBY_NAME);
        FinishUpgradeWeaponEvent =  new FinishUpgradeWeaponEvent(ROOM_LOBBY_NAME);
        ForceUpgradeWeaponEvent =   new ForceUpgradeWeaponEvent(ROOM_LOBBY_NAME);
        StartUpgradeWeaponEvent =   new StartUpgradeWeaponEvent(ROOM_LOBBY_NAME);
        SetAvatarEvent =            new SetAvatarEvent(ROOM_LOBBY_NAME);
        UpdateBannerEvent =         new UpdateBannerEvent(ROOM_LOBBY_NAME);
        RestoreEnergyEvent =        new RestoreEnergyEvent(ROOM_LOBBY_NAME);
        GetPlayerEvent =            new GetPlayerEvent(ROOM_LOBBY_NAME);
        GetAwardsEvent =            new GetAwardsEvent(ROOM_LOBBY_NAME);
        BuyWeaponEvent =            new BuyWeaponEvent(ROOM_LOBBY_NAME);
        SetWeaponEvent =            new SetWeaponEvent(ROOM_LOBBY_NAME);
        BuyArmoryEvent =            new BuyArmoryEvent(ROOM_LOBBY_NAME);
        StartUpgradeArmoryEvent =   new StartUpgradeArmoryEvent(ROOM_LOBBY_NAME);
        ForceUpgradeArmoryEvent =   new ForceUpgradeArmoryEvent(ROOM_LOBBY_NAME);
        FinishUpgradeArmoryEvent =  new FinishUpgradeArmoryEvent(ROOM_LOBBY_NAME);
        // StartNightVisionEvent is built with "level" here, in the middle of the lobby events.
        // Together with ReviveEvent and BuyTicketsPackBattleEvent, it is one of three "level"
        // events that end up in the map.
        StartNightVisionEvent =     new StartNightVisionEvent(ROOM_BATTLE_NAME_PREFIX);
        SetArmoryEvent =            new SetArmoryEvent(ROOM_LOBBY_NAME);
        BuyAvatarEvent =            new BuyAvatarEvent(ROOM_LOBBY_NAME);
        BuyEmblemEvent =            new BuyEmblemEvent(ROOM_LOBBY_NAME);
        BuyWeaponPaintEvent =       new BuyWeaponPaintEvent(ROOM_LOBBY_NAME);
        BuyArmoryPaintEvent =       new BuyArmoryPaintEvent(ROOM_LOBBY_NAME);
        CreateSquadEvent =          new CreateSquadEvent(ROOM_LOBBY_NAME);
        FindSquadEvent =            new FindSquadEvent(ROOM_LOBBY_NAME);
        SuggestSquadsEvent =        new SuggestSquadsEvent(ROOM_LOBBY_NAME);
        GetSquadEvent =             new GetSquadEvent(ROOM_LOBBY_NAME);
        IncreaseSquadEvent =        new IncreaseSquadEvent(ROOM_LOBBY_NAME);
        UpdateSquadNameEvent =      new UpdateSquadNameEvent(ROOM_LOBBY_NAME);
        JoinSquadEvent =            new JoinSquadEvent(ROOM_LOBBY_NAME);
        LeaveSquadEvent =           new LeaveSquadEvent(ROOM_LOBBY_NAME);
        KickSquadEvent =            new KickSquadEvent(ROOM_LOBBY_NAME);
        UpdateSquadInfoEvent =      new UpdateSquadInfoEvent(ROOM_LOBBY_NAME);
        GetSquadBattlesEvent =      new GetSquadBattlesEvent(ROOM_LOBBY_NAME);
        JoinSquadBattleEvent =      new JoinSquadBattleEvent(ROOM_LOBBY_NAME);
        SetEmblemEvent =            new SetEmblemEvent(ROOM_LOBBY_NAME);
        AcceptSquadJoinEvent =      new AcceptSquadJoinEvent(ROOM_LOBBY_NAME);
        // The squad-join events from AcceptSquadJoinEvent through GetSquadJoinRequestsEvent are
        // created in a slightly different order from the one used when they are added. Only
        // creation-before-Add matters, so the order within each phase can change freely.
        CheckSquadJoinRequestEvent =    new CheckSquadJoinRequestEvent(ROOM_LOBBY_NAME);
        ApplyToJoinSquadEvent =     new ApplyToJoinSquadEvent(ROOM_LOBBY_NAME);
        DeclineAllSquadJoinEvent =      new DeclineAllSquadJoinEvent(ROOM_LOBBY_NAME);
        DeclineSquadJoinEvent =     new DeclineSquadJoinEvent(ROOM_LOBBY_NAME);
        GetSquadJoinRequestsEvent =     new GetSquadJoinRequestsEvent(ROOM_LOBBY_NAME);
        UpdateSquadTypeEvent =      new UpdateSquadTypeEvent(ROOM_LOBBY_NAME);
        GetPlayerGroupEvent =       new GetPlayerGroupEvent(ROOM_LOBBY_NAME);
        GetSquadGroupEvent =        new GetSquadGroupEvent(ROOM_LOBBY_NAME);
        BuyTicketsPackLobbyEvent =  new BuyTicketsPackLobbyEvent(ROOM_LOBBY_NAME);
        // BuyTicketsPackBattleEvent gets "level" while BuyTicketsPackLobbyEvent above gets the
        // lobby name. Both are registered, so their Name values must differ for the two Add calls
        // to succeed.
        BuyTicketsPackBattleEvent =  new BuyTicketsPackBattleEvent(ROOM_BATTLE_NAME_PREFIX);
        SyncClientEvent =           new SyncClientEvent(ROOM_LOBBY_NAME);
        AwardAchievementEvent =     new AwardAchievementEvent(ROOM_LOBBY_NAME);
        AwardDailyQuestEvent =      new AwardDailyQuestEvent(ROOM_LOBBY_NAME);
        StartBattleEvent =          new StartBattleEvent(ROOM_LOBBY_NAME);
        ReadyToJoinEvent =          new ReadyToJoinEvent(ROOM_LOBBY_NAME);
        TrackTutorialEvent =        new TrackTutorialEvent(ROOM_LOBBY_NAME);
        TrackTutorialStepEvent =    new TrackTutorialStepEvent(ROOM_LOBBY_NAME);
        TrackAttributionEvent =     new TrackAttributionEvent(ROOM_LOBBY_NAME);
        AdvEvent =                  new AdvEvent(ROOM_LOBBY_NAME);
        AdvEnergyEvent =            new AdvEnergyEvent(ROOM_LOBBY_NAME);
        GetNewsEvent =              new GetNewsEvent(ROOM_LOBBY_NAME);
        // ExecutePaymentEvent is among the last to be created but is added early in the
        // registration phase. That is only valid because all creation finishes before the first
        // Add.
        ExecutePaymentEvent =           new ExecutePaymentEvent(ROOM_LOBBY_NAME);
        // DebugCommandEvent and DebugCommandEvent2 are separate types, each with its own instance
        // and its own map entry. Their Name values must differ just like every other pair.
        DebugCommandEvent =         new DebugCommandEvent(ROOM_LOBBY_NAME);
        DebugCommandEvent2 =        new DebugCommandEvent2(ROOM_LOBBY_NAME);
        SubscriptionValidateEvent = new SubscriptionValidateEvent(ROOM_LOBBY_NAME);
        EnableDailyVisitAwardsEvent =   new EnableDailyVisitAwardsEvent(ROOM_LOBBY_NAME);
        GetDailyQuestsEvent =       new GetDailyQuestsEvent(ROOM_LOBBY_NAME);

        // Dictionary.Add throws ArgumentException on a key already present and
        // ArgumentNullException on a null key. If two registered events shared a Name, or one had
        // a null Name, the method would stop partway through. At that point every property would
        // already be set, but the map would hold only the entries added before the failing call.
        // For example, a clash at the tenth Add would leave 9 entries.
        eventsResponse.Add(UpdateUserNameEvent.Name, UpdateUserNameEvent);
        eventsResponse.Add(StaticBalanceEvent.Name, StaticBalanceEvent);
        eventsResponse.Add(CustomPlayerEvent.Name, CustomPlayerEvent);
        eventsResponse.Add(PlayersDataEvent.Name, PlayersDataEvent);
        eventsResponse.Add(StartNightVisionEvent.Name, StartNightVisionEvent);
        eventsResponse.Add(ReviveBroadcastEvent.Name, ReviveBroadcastEvent);
        eventsResponse.Add(ThrowGrenadeBroadcastEvent.Name, ThrowGrenadeBroadcastEvent);
        eventsResponse.Add(ChangePositionBroadcastEvent.Name, ChangePositionBroadcastEvent);
        eventsResponse.Add(GameOverBroadcastEvent.Name, GameOverBroadcastEvent);
        eventsResponse.Add(VoteBroadcastEvent.Name, VoteBroadcastEvent);
        eventsResponse.Add(ShotBroadcastEvent.Name, ShotBroadcastEvent);
        eventsResponse.Add(ResponseStatsEvent.Name, ResponseStatsEvent);
        eventsResponse.Add(HitEnemyBroadcastEvent.Name, HitEnemyBroadcastEvent);
        eventsResponse.Add(SpawnBonusBroadcastEvent.Name, SpawnBonusBroadcastEvent);
        eventsResponse.Add(HitBonusBroadcastEvent.Name, HitBonusBroadcastEvent);
        eventsResponse.Add(AwardBattleEvent.Name, AwardBattleEvent);
        // ExecutePaymentEvent is added alongside the parameterless server-side events even though
        // it was built with the lobby name. The map does not record which room string an event
        // received.
        eventsResponse.Add(ExecutePaymentEvent.Name, ExecutePaymentEvent);
        eventsResponse.Add(KickYouFromSquadsEvent.Name, KickYouFromSquadsEvent);
        eventsResponse.Add(SquadEmblemChangedEvent.Name, SquadEmblemChangedEvent);
        eventsResponse.Add(SquadEmblemBoughtEvent.Name, SquadEmblemBoughtEvent);
        eventsResponse.Add(SquadMessageBroadcastEvent.Name, SquadMessageBroadcastEvent);
        eventsResponse.Add(PublicMessageBroadcastEvent.Name, PublicMessageBroadcastEvent);
        // From ReviveEvent onward, most registered entries were built with a room string. The
        // exceptions are VipDailyIncomeEvent and the subscription, daily visit and squad-join
        // notification events, which were created without one.
        eventsResponse.Add(ReviveEvent.Name, ReviveEvent);
        eventsResponse.Add(StartPublicMessagingEvent.Name, StartPublicMessagingEvent);
        eventsResponse.Add(SendPublicMessageEvent.Name, SendPublicMessageEvent);
        eventsResponse.Add(StopPublicMessagingEvent.Name, StopPublicMessagingEvent);
        eventsResponse.Add(GetSquadMessagesEvent.Name, GetSquadMessagesEvent);
        eventsResponse.Add(SendSquadMessageEvent.Name, SendSquadMessageEvent);
        eventsResponse.Add(FinishUpgradeWeaponEvent.Name, FinishUpgradeWeaponEvent);
        eventsResponse.Add(ForceUpgradeWeaponEvent.Name, ForceUpgradeWeaponEvent);
        eventsResponse.Add(StartUpgradeWeaponEvent.Name, StartUpgradeWeaponEvent);
        eventsResponse.Add(SetAvatarEvent.Name, SetAvatarEvent);
        eventsResponse.Add(UpdateBannerEvent.Name, UpdateBannerEvent);
        eventsResponse.Add(RestoreEnergyEvent.Name, RestoreEnergyEvent);
        eventsResponse.Add(GetPlayerEvent.Name, GetPlayerEvent);
        eventsResponse.Add(GetAwardsEvent.Name, GetAwardsEvent);
        eventsResponse.Add(BuyWeaponEvent.Name, BuyWeaponEvent);
        eventsResponse.Add(SetWeaponEvent.Name, SetWeaponEvent);
        eventsResponse.Add(BuyArmoryEvent.Name, BuyArmoryEvent);
        eventsResponse.Add(StartUpgradeArmoryEvent.Name, StartUpgradeArmoryEvent);
        eventsResponse.Add(ForceUpgradeArmoryEvent.Name, ForceUpgradeArmoryEvent);
        eventsResponse.Add(FinishUpgradeArmoryEvent.Name, FinishUpgradeArmoryEvent);
        // VipDailyIncomeEvent is parameterless but is added here among the lobby events. Add order
        // does not affect lookups, because the map is keyed only by Name.
        eventsResponse.Add(VipDailyIncomeEvent.Name, VipDailyIncomeEvent);
        eventsResponse.Add(SetArmoryEvent.Name, SetArmoryEvent);
        eventsResponse.Add(BuyAvatarEvent.Name, BuyAvatarEvent);
        eventsResponse.Add(BuyEmblemEvent.Name, BuyEmblemEvent);
        eventsResponse.Add(BuyWeaponPaintEvent.Name, BuyWeaponPaintEvent);
        eventsResponse.Add(BuyArmoryPaintEvent.Name, BuyArmoryPaintEvent);
        eventsResponse.Add(CreateSquadEvent.Name, CreateSquadEvent);
        eventsResponse.Add(FindSquadEvent.Name, FindSquadEvent);
        eventsResponse.Add(SuggestSquadsEvent.Name, SuggestSquadsEvent);
        eventsResponse.Add(GetSquadEvent.Name, GetSquadEvent);
        eventsResponse.Add(IncreaseSquadEvent.Name, IncreaseSquadEvent);
        eventsResponse.Add(UpdateSquadNameEvent.Name, UpdateSquadNameEvent);
        eventsResponse.Add(JoinSquadEvent.Name, JoinSquadEvent);
        eventsResponse.Add(LeaveSquadEvent.Name, LeaveSquadEvent);
        eventsResponse.Add(KickSquadEvent.Name, KickSquadEvent);
        eventsResponse.Add(UpdateSquadInfoEvent.Name, UpdateSquadInfoEvent);
        eventsResponse.Add(GetSquadBattlesEvent.Name, GetSquadBattlesEvent);
        eventsResponse.Add(JoinSquadBattleEvent.Name, JoinSquadBattleEvent);
        eventsResponse.Add(SetEmblemEvent.Name, SetEmblemEvent);
        eventsResponse.Add(AcceptSquadJoinEvent.Name, AcceptSquadJoinEvent);
        eventsResponse.Add(ApplyToJoinSquadEvent.Name, ApplyToJoinSquadEvent);
        eventsResponse.Add(CheckSquadJoinRequestEvent.Name, CheckSquadJoinRequestEvent);
        eventsResponse.Add(DeclineAllSquadJoinEvent.Name, DeclineAllSquadJoinEvent);
        eventsResponse.Add(DeclineSquadJoinEvent.Name, DeclineSquadJoinEvent);
        eventsResponse.Add(GetSquadJoinRequestsEvent.Name, GetSquadJoinRequestsEvent);
        // RespondToSquadJoinRequestEvent and NotifyJoinSquadRequestEvent are added next to the
        // lobby squad-join events. This is the only place where the parameterless and lobby-built
        // squad events meet.
        eventsResponse.Add(RespondToSquadJoinRequestEvent.Name, RespondToSquadJoinRequestEvent);
        eventsResponse.Add(NotifyJoinSquadRequestEvent.Name, NotifyJoinSquadRequestEvent);
        eventsResponse.Add(UpdateSquadTypeEvent.Name, UpdateSquadTypeEvent);
        eventsResponse.Add(GetPlayerGroupEvent.Name, GetPlayerGroupEvent);
        eventsResponse.Add(GetSquadGroupEvent.Name, GetSquadGroupEvent);
        eventsResponse.Add(BuyTicketsPackLobbyEvent.Name, BuyTicketsPackLobbyEvent);
        // This is the third and last "level" event registered, after StartNightVisionEvent and
        // ReviveEvent. The other "level" events, such as ShotEvent and RotateEvent, are absent
        // from the map.
        eventsResponse.Add(BuyTicketsPackBattleEvent.Name, BuyTicketsPackBattleEvent);
        eventsResponse.Add(SyncClientEvent.Name, SyncClientEvent);
        eventsResponse.Add(AwardAchievementEvent.Name, AwardAchievementEvent);
        eventsResponse.Add(AwardDailyQuestEvent.Name, AwardDailyQuestEvent);
        eventsResponse.Add(StartBattleEvent.Name, StartBattleEvent);
        eventsResponse.Add(ReadyToJoinEvent.Name, ReadyToJoinEvent);
        eventsResponse.Add(TrackTutorialEvent.Name, TrackTutorialEvent);
        eventsResponse.Add(TrackTutorialStepEvent.Name, TrackTutorialStepEvent);
        eventsResponse.Add(TrackAttributionEvent.Name, TrackAttributionEvent);
        eventsResponse.Add(AdvEvent.Name, AdvEvent);
        eventsResponse.Add(AdvEnergyEvent.Name, AdvEnergyEvent);
        eventsResponse.Add(GetNewsEvent.Name, GetNewsEvent);
        eventsResponse.Add(DebugCommandEvent.Name, DebugCommandEvent);
        eventsResponse.Add(DebugCommandEvent2.Name, DebugCommandEvent2);
        // The space before .Name is ordinary member access and has no effect. This Add behaves
        // exactly like its neighbours.
        eventsResponse.Add(SubscriptionValidateEvent .Name, SubscriptionValidateEvent);
        eventsResponse.Add(SubscriptionCanceledEvent.Name, SubscriptionCanceledEvent);
        eventsResponse.Add(DailyVisitAwardEvent.Name, DailyVisitAwardEvent);
        eventsResponse.Add(EnableDailyVisitAwardsEvent.Name, EnableDailyVisitAwardsEvent);
        eventsResponse.Add(SubscriptionEndingEvent.Name, SubscriptionEndingEvent);
        // After this final Add the map holds 93 entries when every Name is distinct: 104
        // properties minus the 11 battle-block instances that were never added. Enumerating a
        // Dictionary does not guarantee this insertion order, so code that walks eventsResponse
        // should not rely on it.
        eventsResponse.Add(GetDailyQuestsEvent.Name, GetDailyQuestsEvent);
    }
}
