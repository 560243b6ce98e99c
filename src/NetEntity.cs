/*
 * Wraps an SFSX2Manager connection as the game's network provider. Outgoing calls fill a request
 * object held by EventsAgregatorNetwork and send it as an extension request, while incoming
 * extension responses are routed by their "cmd" value to the matching handler in that same
 * aggregator. Manager events such as room joins, login and join errors, lost connection and ping
 * are raised again as this class's own events. Most sends first compare the request's parent room
 * prefix with the active room, and two go out with no room at all. A successful connection starts
 * a server time sync whose result goes to the ITickable.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using UnityEngine;

public class NetEntity : INetworkProvider, IDisposable
{
    /// <summary>
    /// Number of leading characters of room names that SendRequest compares. Both the request's
    /// ParentRoom and the active room name must be at least this long.
    /// </summary>
    public const int ROOM_PREFIX_LENGHT = 5;

    /// <summary>
    /// Each public event starts with a no-op lambda, so the Fire methods can call Invoke without a
    /// null check. Outside code holds no reference to that lambda, so it cannot remove it.
    /// </summary>
    public event Action<int> ActionPing = a => { };
    public event Action<Room> ActionOnJoinBattleRoom = a => { };
    public event Action<Room> ActionOnJoinLobbyRoom = a => { };
    public event Action ActionDataLoadingComplete = () => { };
    public event Action<BaseEvent> ActionOnJoinRoomError = a => { };
    public event Action<BaseEvent> ActionOnLoginError = a => { };
    public event Action<BaseEvent> ActionOnConnectionLost = a => { };
    
    /// <summary>
    /// Source of connection events, the SmartFox client and the active room. It is shared with
    /// whoever built this object and is never replaced.
    /// </summary>
    private SFSX2Manager _netManager;
    /// <summary>
    /// Receives the server time once the sync request started in ConnectionSuccses is answered.
    /// </summary>
    private ITickable _timeEntity;
    /// <summary>
    /// Owns one reusable request object per server command, and the table that maps command names
    /// to response handlers.
    /// </summary>
    private EventsAgregatorNetwork _eventsAgregator;
    /// <summary>
    /// Holds the command name of the most recent extension response. It is only read inside
    /// ExtensionResponse.
    /// </summary>
    private string _cmd;

    /// <summary>
    /// RegisterEvents runs before ExtensionResponse is subscribed, so the aggregator is set up
    /// before any server response can reach it. Every handler added here is removed in Dispose.
    /// Until Dispose is called, the manager keeps a reference to this object through these
    /// delegates.
    /// </summary>
    public NetEntity(SFSX2Manager netManager, ITickable timeEntity)
    {
        _netManager = netManager;
        _timeEntity = timeEntity;
        _eventsAgregator = new EventsAgregatorNetwork();
        _eventsAgregator.RegisterEvents();
        _netManager.ActionExtensionResponse += ExtensionResponse;
        _netManager.ActionOnJoinRoomError += FireActionOnJoinRoomError;
        _netManager.ActionOnLoginError += FireActionOnLoginError;
        _netManager.ActionOnConnectionLost += FireActionOnConnectionLoseError;
        _netManager.ActionConnectionSuccsess += ConnectionSuccses;
        // ActionPing is forwarded through a method, so handlers added to it after construction
        // are also reached, and Dispose removes the same delegate it added.
        _netManager.ActionPing += FireActionPing;
        _netManager.ActionOnJoinBattleRoom += FireActionJoinBattleRoom;
        _netManager.ActionOnJoinLobbyRoom += FireActionJoinLobbyRoom;
    }

    /// <summary>
    /// Unsubscribes exactly the method groups added in the constructor. A second call is harmless,
    /// because removing a delegate that is not attached does nothing. The class's own events and
    /// the aggregator are left as they are.
    /// </summary>
    public void Dispose()
    {
        _netManager.ActionExtensionResponse -= ExtensionResponse;
        _netManager.ActionOnJoinRoomError -= FireActionOnJoinRoomError;
        _netManager.ActionOnLoginError -= FireActionOnLoginError;
        _netManager.ActionOnConnectionLost -= FireActionOnConnectionLoseError;
        _netManager.ActionConnectionSuccsess -= ConnectionSuccses;
        _netManager.ActionPing -= FireActionPing;
        _netManager.ActionOnJoinBattleRoom -= FireActionJoinBattleRoom;
        _netManager.ActionOnJoinLobbyRoom -= FireActionJoinLobbyRoom;
    }
    
    /// <summary>
    /// These one-line forwarders give each manager event a named method. That lets Dispose detach
    /// the same delegate the constructor attached.
    /// </summary>
    private void FireActionOnJoinRoomError(BaseEvent bevent) => ActionOnJoinRoomError.Invoke(bevent);
    private void FireActionOnLoginError(BaseEvent bevent) => ActionOnLoginError.Invoke(bevent);
    private void FireActionOnConnectionLoseError(BaseEvent bevent) => ActionOnConnectionLost.Invoke(bevent);
    private void FireActionJoinBattleRoom(Room room) => ActionOnJoinBattleRoom.Invoke(room);
    private void FireActionJoinLobbyRoom(Room room) => ActionOnJoinLobbyRoom.Invoke(room);
    private void FireActionPing(int ping) => ActionPing.Invoke(ping);

    /// <summary>
    /// Called on each successful connection. The sync goes through SyncClient, which sends without
    /// the active-room prefix check.
    /// </summary>
    private void ConnectionSuccses()
    {
        Debug.Log("ConnectionSuccses");
        SyncClient(_timeEntity.SetServerTime);
    }
    
    /// <summary>
    /// Exposes the same aggregator instance this class sends through and dispatches responses to.
    /// </summary>
    public EventsAgregatorNetwork EventsAgregator => _eventsAgregator;

    /// <summary>
    /// Reads the "cmd" parameter as a string and uses it as the key into eventsResponse. A known
    /// command runs HandleResponse first and CheckData after it, so a failed check only logs an
    /// error once the data has already been handled. An unknown command is logged and dropped.
    /// </summary>
    private void ExtensionResponse(BaseEvent evt)
    {
        _cmd = (string) evt.Params["cmd"];

        if (_eventsAgregator.eventsResponse.ContainsKey(_cmd))
        { 
            _eventsAgregator.eventsResponse[_cmd].HandleResponse(evt);
            if (!_eventsAgregator.eventsResponse[_cmd].CheckData())
                Debug.LogError("CheckData fail with cmd: " + _cmd);
        }
        else
            Debug.LogError("отсутвует обработчик для серверной команды : " + _cmd);
    }

    /// <summary>
    /// Sends only when the first ROOM_PREFIX_LENGHT characters of the request's ParentRoom equal
    /// those of the active room's name. For example, ParentRoom "abcde1" and active room "abcde7"
    /// both give "abcde", so the request is sent. Against "xyzab9" it is logged and dropped.
    /// Substring throws if either name is shorter than five characters.
    /// </summary>
    private void SendRequest(IRequest eventRequest)
    {
        Debug.Log("SendRequest " + eventRequest.Name);
        if (eventRequest.ParentRoom.Substring(0, ROOM_PREFIX_LENGHT) != _netManager.RoomActive.Name.Substring(0, ROOM_PREFIX_LENGHT))
        {
            Debug.LogError("комната отправки не соответвует требованиям актуальная комната "
                + _netManager.RoomActive.Name + "; eventRequest name = "
                + eventRequest.Name);
            return;
        }

        // The extension request is built from the request's Name and MakeRequest output and
        // targets the active room. So any parameters must be set on the event object before this
        // call.
        _netManager.GetSfs()
            .Send(new ExtensionRequest(eventRequest.Name, eventRequest.MakeRequest(), _netManager.RoomActive));
    }
    /// <summary>
    /// Skips the room check and sends with no room argument. Unlike SendRequest, it returns
    /// silently when the manager or its SmartFox client is null.
    /// </summary>
    private void SendRequestWithoutActiveRoom(IRequest eventRequest)
    {
        if (_netManager == null || _netManager.GetSfs() == null) return;
        Debug.Log("SendRequestWithoutActiveRoom " + eventRequest.Name);

        _netManager.GetSfs()
            .Send(new ExtensionRequest(eventRequest.Name, eventRequest.MakeRequest()));
    }
    
    /// <summary>
    /// This method and the ones down to CreateBattleRoom pass straight through to the manager with
    /// no checks of their own.
    /// </summary>
    public void SetClientDisconnect(bool value)
    {
        _netManager.SetClientDisconnect(value);
    }

    public void SetZoneName(string zoneName)
    {
        _netManager.SetZoneName(zoneName);
    }

    public bool IsLobbyRoomActive()
    {
        return _netManager.IsLobbyRoomActive();
    }

    public void Reconnect(bool isClientDisconnect = false)
    {
        _netManager.Reconnect(isClientDisconnect);
    }
    
    public void StartConnectToServer(string serverIp, int serverPort)
    {
        _netManager.StartConnectToServer(serverIp, serverPort);
    }

    public void StartConnectToServer()
    {
        _netManager.StartConnectToServer();
    }

    public void CreateBattleRoom(string nameBandleMap)
    {
        _netManager.CreateBattleRoom(nameBandleMap);
    }

    /// <summary>
    /// The send methods below follow the same two steps: store parameters on the aggregator's
    /// shared event object, then send it. The object is reused between calls, so each call
    /// overwrites the previous parameters.
    /// </summary>
    public void ShotEvents(List<ShootData> data)
    {
        _eventsAgregator.ShotEvent.SetParamRequest(data);
        SendRequest(_eventsAgregator.ShotEvent);
    }

    public void RotateEvent(Vector3 vectorForward)
    {
        _eventsAgregator.RotateEvent.SetParamRequest(vectorForward);
        SendRequest(_eventsAgregator.RotateEvent);
    }
    
    public void RotateTargetingEvent(int spawn, Vector3 position)
    {
        _eventsAgregator.TargetingEvent.SetParamRequest(spawn,position);
        SendRequest(_eventsAgregator.TargetingEvent);
    }

    /// <summary>
    /// Event objects without SetParamRequest are sent with whatever MakeRequest produces from their
    /// own state.
    /// </summary>
    public void WannaPlayEvent()
    {
        SendRequest(_eventsAgregator.NewRoundVoteEvent);
    }
    
    public void LeaveEvent()
    {
        SendRequest(_eventsAgregator.LeaveEvent);
    }

    public void ReviveEvent()
    {
        SendRequest(_eventsAgregator.ReviveEvent);
    }

    public void RequestStatsEvent()
    {
        SendRequest(_eventsAgregator.RequestStatsEvent);
    }

    public void DisableBots()
    {
        SendRequest(_eventsAgregator.DisableBotsEvent);
    }

    public void StartPublicMessaging()
    {
        SendRequest(_eventsAgregator.StartPublicMessagingEvent);
    }

    public void SendPublicMessage(string message)
    {
        _eventsAgregator.SendPublicMessageEvent.SetParamRequest(message);
        SendRequest(_eventsAgregator.SendPublicMessageEvent);
    }

    public void StopPublicMessaging()
    {
        SendRequest(_eventsAgregator.StopPublicMessagingEvent);
    }

    public void GetSquadMessages()
    {
        SendRequest(_eventsAgregator.GetSquadMessagesEvent);
    }

    public void SendSquadMessage(string msg)
    {
        _eventsAgregator.SendSquadMessageEvent.SetParamRequest(msg);
        SendRequest(_eventsAgregator.SendSquadMessageEvent);
    }

    public void UpdateUsername(string uname)
    {
        _eventsAgregator.UpdateUserNameEvent.SetParamRequest(uname);
        SendRequest(_eventsAgregator.UpdateUserNameEvent);
    }

    public void SetAvatar(string uname)
    {
        _eventsAgregator.SetAvatarEvent.SetParamRequest(uname);
        SendRequest(_eventsAgregator.SetAvatarEvent);
    }

    public void UpdateBanner(string uname)
    {
        _eventsAgregator.UpdateBannerEvent.SetParamRequest(uname);
        SendRequest(_eventsAgregator.UpdateBannerEvent);
    }

    public void RestoreEnergy()
    {
        SendRequest(_eventsAgregator.RestoreEnergyEvent);
    }

    public void WipePlayer()
    {
        SendRequest(_eventsAgregator.WipePlayerEvent);
    }

    public void GetPlayer(string uid)
    {
        _eventsAgregator.GetPlayerEvent.SetParamRequest(uid);
        SendRequest(_eventsAgregator.GetPlayerEvent);
    }

    public void GetAwards()
    {
        SendRequest(_eventsAgregator.GetAwardsEvent);
    }

    public void BuyWeapon(string uweapon)
    {
        _eventsAgregator.BuyWeaponEvent.SetParamRequest(uweapon);
        SendRequest(_eventsAgregator.BuyWeaponEvent);
    }

    public void SetWeapon(string uweapon)
    {
        _eventsAgregator.SetWeaponEvent.SetParamRequest(uweapon);
        SendRequest(_eventsAgregator.SetWeaponEvent);
    }

    public void BuyArmory(string uarmor)
    {
        _eventsAgregator.BuyArmoryEvent.SetParamRequest(uarmor);
        SendRequest(_eventsAgregator.BuyArmoryEvent);
    }

    public void SetArmory(string uarmor)
    {
        _eventsAgregator.SetArmoryEvent.SetParamRequest(uarmor);
        SendRequest(_eventsAgregator.SetArmoryEvent);
    }

    public void StartUpgradeWeapon(string wupgrade)
    {
        _eventsAgregator.StartUpgradeWeaponEvent.SetParamRequest(wupgrade);
        SendRequest(_eventsAgregator.StartUpgradeWeaponEvent);
    }

    public void ForceUpgradeWeapon()
    {
        SendRequest(_eventsAgregator.ForceUpgradeWeaponEvent);
    }

    public void FinishUpgradeWeapon()
    {
        SendRequest(_eventsAgregator.FinishUpgradeWeaponEvent);
    }

    public void StartUpgradeArmory(string uwupgrade)
    {
        _eventsAgregator.StartUpgradeArmoryEvent.SetParamRequest(uwupgrade);
        SendRequest(_eventsAgregator.StartUpgradeArmoryEvent);
    }

    public void ForceUpgradeArmory()
    {
        SendRequest(_eventsAgregator.ForceUpgradeArmoryEvent);
    }

    public void FinishUpgradeArmory()
    {
        SendRequest(_eventsAgregator.FinishUpgradeArmoryEvent);
    }

    public void ExecutePayment(string packID, string receipt)
    {
        _eventsAgregator.ExecutePaymentEvent.SetParamRequest(packID, receipt);
        SendRequest(_eventsAgregator.ExecutePaymentEvent);
    }

    public void SubscriptionValidate(List<SubsSubscriptionValidate> data)
    {
        _eventsAgregator.SubscriptionValidateEvent.SetParamRequest(data);
        SendRequest(_eventsAgregator.SubscriptionValidateEvent);
    }
    
    public void BuyAvatar(string uavatar)
    {
        _eventsAgregator.BuyAvatarEvent.SetParamRequest(uavatar);
        SendRequest(_eventsAgregator.BuyAvatarEvent);
    }
    
    public void BuyEmblem(string eid)
    {
        _eventsAgregator.BuyEmblemEvent.SetParamRequest(eid);
        SendRequest(_eventsAgregator.BuyEmblemEvent);
    }

    public void BuyWeaponPaint(string upaint)
    {
        _eventsAgregator.BuyWeaponPaintEvent.SetParamRequest(upaint);
        SendRequest(_eventsAgregator.BuyWeaponPaintEvent);
    }

    public void BuyArmoryPaint(string upaint)
    {
        _eventsAgregator.BuyArmoryPaintEvent.SetParamRequest(upaint);
        SendRequest(_eventsAgregator.BuyArmoryPaintEvent);
    }

    public void СreateSquad(string name, string type)
    {
        _eventsAgregator.CreateSquadEvent.SetParamRequest(name, type);
        SendRequest(_eventsAgregator.CreateSquadEvent);
    }

    public void FindSquad(string name)
    {
        _eventsAgregator.FindSquadEvent.SetParamRequest(name);
        SendRequest(_eventsAgregator.FindSquadEvent);
    }

    public void SuggestSquad()
    {
        SendRequest(_eventsAgregator.SuggestSquadsEvent);
    }

    /// <summary>
    /// The only send in this class that first checks IsLobbyRoomActive. When the lobby is not
    /// active it returns without setting parameters or sending.
    /// </summary>
    public void GetSquad(string usid)
    {
        if (!IsLobbyRoomActive())
        {
            return;
        }
        _eventsAgregator.GetSquadEvent.SetParamRequest(usid);
        SendRequest(_eventsAgregator.GetSquadEvent);
    }


    public void IncreaseSquad()
    {
        SendRequest(_eventsAgregator.IncreaseSquadEvent);
    }

    public void UpdateSquadName(string uname)
    {
        _eventsAgregator.UpdateSquadNameEvent.SetParamRequest(uname);
        SendRequest(_eventsAgregator.UpdateSquadNameEvent);
    }

    public void JoinSquad(string usid)
    {
        _eventsAgregator.JoinSquadEvent.SetParamRequest(usid);
        SendRequest(_eventsAgregator.JoinSquadEvent);
    }

    public void LeaveSquad()
    {
        SendRequest(_eventsAgregator.LeaveSquadEvent);
    }

    public void KickSquad(string duuid)
    {
        _eventsAgregator.KickSquadEvent.SetParamRequest(duuid);
        SendRequest(_eventsAgregator.KickSquadEvent);
    }

    public void UpdateSquadInfo(string sdesk)
    {
        _eventsAgregator.UpdateSquadInfoEvent.SetParamRequest(sdesk);
        SendRequest(_eventsAgregator.UpdateSquadInfoEvent);
    }

    public void GetSquadBattles()
    {
        SendRequest(_eventsAgregator.GetSquadBattlesEvent);
    }

    public void JoinSquadBattle(string unicJoinMapName)
    {
        _eventsAgregator.JoinSquadBattleEvent.SetParamRequest(unicJoinMapName);
        SendRequest(_eventsAgregator.JoinSquadBattleEvent);
    }

    public void SetEmblem(string eid)
    {
        _eventsAgregator.SetEmblemEvent.SetParamRequest(eid);
        SendRequest(_eventsAgregator.SetEmblemEvent);
    }

    public void AcceptSquadJoin(string accountId)
    {
        _eventsAgregator.AcceptSquadJoinEvent.SetParamRequest(accountId);
        SendRequest(_eventsAgregator.AcceptSquadJoinEvent);
    }
    
    public void ApplyToJoinSquad(string squadId)
    {
        _eventsAgregator.ApplyToJoinSquadEvent.SetParamRequest(squadId);
        SendRequest(_eventsAgregator.ApplyToJoinSquadEvent);
    }

    public void CheckSquadJoinRequest()
    {
        SendRequest(_eventsAgregator.CheckSquadJoinRequestEvent);
    }

    public void DeclineAllSquadJoin()
    {
        SendRequest(_eventsAgregator.DeclineAllSquadJoinEvent);
    }
    
    public void DeclineSquadJoin(string accountId)
    {
        _eventsAgregator.DeclineSquadJoinEvent.SetParamRequest(accountId);
        SendRequest(_eventsAgregator.DeclineSquadJoinEvent);
    }

    public void GetSquadJoinRequests()
    {
        SendRequest(_eventsAgregator.GetSquadJoinRequestsEvent);
    }

    public void UpdateSquadType(string utype)
    {
        _eventsAgregator.UpdateSquadTypeEvent.SetParamRequest(utype);
        SendRequest(_eventsAgregator.UpdateSquadTypeEvent);
    }

    public void GetPlayerGroup(string tournamentId, bool isActual)
    {
        _eventsAgregator.GetPlayerGroupEvent.SetParamRequest(tournamentId, isActual);
        SendRequest(_eventsAgregator.GetPlayerGroupEvent);
    }

    public void GetSquadGroup(string tournamentId, bool isActual)
    {
        _eventsAgregator.GetSquadGroupEvent.SetParamRequest(tournamentId, isActual);
        SendRequest(_eventsAgregator.GetSquadGroupEvent);
    }

    /// <summary>
    /// The flag picks one of two event objects. For example, isLobby true with amount 3 stores 3 on
    /// BuyTicketsPackLobbyEvent and sends it. Either way the send still passes the room prefix
    /// check in SendRequest.
    /// </summary>
    public void BuyTicketsPack(bool isLobby, int amount)
    {
        if (isLobby)
        {
            _eventsAgregator.BuyTicketsPackLobbyEvent.SetParamRequest(amount);
            SendRequest(_eventsAgregator.BuyTicketsPackLobbyEvent);
        }
        else
        {
            _eventsAgregator.BuyTicketsPackBattleEvent.SetParamRequest(amount);
            SendRequest(_eventsAgregator.BuyTicketsPackBattleEvent);
        }
    }

    /// <summary>
    /// Sends through SendRequestWithoutActiveRoom, then stores result as ResponseSuccess on the
    /// shared SyncClientEvent, replacing any earlier callback.
    /// </summary>
    public void SyncClient(Action<long> result)
    {
        SendRequestWithoutActiveRoom(_eventsAgregator.SyncClientEvent);
        _eventsAgregator.SyncClientEvent.ResponseSuccess = result;
    }

    public void AwardAchievement(string aid)
    {
        _eventsAgregator.AwardAchievementEvent.SetParamRequest(aid);
        SendRequest(_eventsAgregator.AwardAchievementEvent);
    }

    public void AwardDailyQuest(string qid)
    {
        _eventsAgregator.AwardDailyQuestEvent.SetParamRequest(qid);
        SendRequest(_eventsAgregator.AwardDailyQuestEvent);
    }

    /// <summary>
    /// The mode is sent as the name of its BattleType member, produced by ToString, next to the map
    /// name.
    /// </summary>
    public void StartBattle(string mapName, BattleType mode)
    {
        _eventsAgregator.StartBattleEvent.SetParamRequest(mapName, mode.ToString());
        SendRequest(_eventsAgregator.StartBattleEvent);
    }

    public void ReadyToJoin()
    {
        SendRequest(_eventsAgregator.ReadyToJoinEvent);
    }

    public void ThrowGrenade(string resourceType)
    {
        _eventsAgregator.ThrowGrenadeEvent.SetParamRequest(resourceType);
        SendRequest(_eventsAgregator.ThrowGrenadeEvent);
    }

    public void ChangePosition(string resourceType)
    {
        _eventsAgregator.ChangePositionEvent.SetParamRequest(resourceType);
        SendRequest(_eventsAgregator.ChangePositionEvent);
    }

    public void StartNightVision(string resourceType)
    {
        _eventsAgregator.StartNightVisionEvent.SetParamRequest(resourceType);
        SendRequest(_eventsAgregator.StartNightVisionEvent);
    }

    public void TrackTutorial(int currentStage)
    {
        _eventsAgregator.TrackTutorialEvent.SetParamRequest(currentStage);
        SendRequest(_eventsAgregator.TrackTutorialEvent);
    }
    
    /// <summary>
    /// Unlike TrackTutorial, this goes through SendRequestWithoutActiveRoom. It needs no active
    /// room and is skipped silently when the manager or client is null.
    /// </summary>
    public void TrackTutorialStep(string tutorialStep)
    {
        _eventsAgregator.TrackTutorialStepEvent.SetParamRequest(tutorialStep);
        SendRequestWithoutActiveRoom(_eventsAgregator.TrackTutorialStepEvent);
    }
    
    public void TrackAttribution(string ad_id, string st1, string st2, string st3)
    {
        _eventsAgregator.TrackAttributionEvent.SetParamRequest(ad_id, st1, st2, st3);
        SendRequest(_eventsAgregator.TrackAttributionEvent);
    }

    public void Adv(string hashCode)
    {
        _eventsAgregator.AdvEvent.SetParamRequest(hashCode);
        SendRequest(_eventsAgregator.AdvEvent);
    }
    
    public void AdvEnergy(string hashCode)
    {
        _eventsAgregator.AdvEnergyEvent.SetParamRequest(hashCode);
        SendRequest(_eventsAgregator.AdvEnergyEvent);
    }

    /// <summary>
    /// Sends the loading time in seconds together with the given IP string as the two parameters of
    /// ReportDownloadTimeEvent.
    /// </summary>
    public void ReportDownloadTime(int timeLoadingInSeconds, string IP)
    {
        _eventsAgregator.ReportDownloadTimeEvent.SetParamRequest(timeLoadingInSeconds, IP);
        SendRequest(_eventsAgregator.ReportDownloadTimeEvent);
    }

    public void TestActionAwardBattle()
    {
        throw new Exception("TestActionAwardBattle not emplemented");
    }

    public void GetNews()
    {
        SendRequest(_eventsAgregator.GetNewsEvent);
    }

    public void DebugCommand(string arg1, string arg2, string arg3 )
    {
        _eventsAgregator.DebugCommandEvent.SetParamRequest(arg1, arg2, arg3);
        SendRequest(_eventsAgregator.DebugCommandEvent);
    }

    /// <summary>
    /// Uses a separate event object, DebugCommandEvent2, so its stored parameters are kept apart
    /// from DebugCommand's.
    /// </summary>
    public void DebugCommand2(string arg1, string arg2, string arg3)
    {
        _eventsAgregator.DebugCommandEvent2.SetParamRequest(arg1, arg2, arg3);
        SendRequest(_eventsAgregator.DebugCommandEvent2);
    }

    /// <summary>
    /// Returns the manager's lag value unchanged.
    /// </summary>
    public int GetLagValue()
    {
        return _netManager.GetLagValue();
    }

    /// <summary>
    /// Reports the manager's client-disconnect flag, which SetClientDisconnect sets.
    /// </summary>
    public bool IsClientDisconnect()
    {
        return _netManager.IsClientDisconnect();
    }

    /// <summary>
    /// Like the other argument-free sends, this is dropped with a logged error when the active room
    /// prefix does not match.
    /// </summary>
    public void EnableDailyVisitAwards()
    {
        SendRequest(_eventsAgregator.EnableDailyVisitAwardsEvent);
    }

    public void GetDailyQuests()
    {
        SendRequest(_eventsAgregator.GetDailyQuestsEvent);
    }
}
