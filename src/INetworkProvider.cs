/*
 * Contract for the client's link to a SmartFoxServer backend through the Sfs2X library:
 * connecting, reconnecting, choosing a zone and joining rooms, then one method per outgoing
 * request, from battle shots and rotations to shop, squad, chat, tutorial and analytics calls.
 * Almost every request returns void, so callers never get a reply from the call itself and must
 * watch the events declared here or the EventsAgregator property. IsLobbyRoomActive, GetLagValue
 * and IsClientDisconnect are the only direct queries, and SyncClient is the only method that takes
 * a callback.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Controllers;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public interface INetworkProvider : IDisposable
{
    /// <summary>
    /// Raised with the ping as an int.
    /// </summary>
    event Action<int> ActionPing;
    /// <summary>
    /// Battle rooms and lobby rooms each have their own join event carrying the Sfs2X Room.
    /// </summary>
    event Action<Room> ActionOnJoinBattleRoom;
    event Action<Room> ActionOnJoinLobbyRoom;
    event Action ActionDataLoadingComplete;
    /// <summary>
    /// Join-room, login and connection-lost failures hand the raw Sfs2X BaseEvent to handlers.
    /// </summary>
    event Action<BaseEvent> ActionOnJoinRoomError;
    event Action<BaseEvent> ActionOnLoginError;
    event Action<BaseEvent> ActionOnConnectionLost;

    EventsAgregatorNetwork EventsAgregator { get; }

    void SetClientDisconnect(bool value);
    void SetZoneName(string zoneName);

    bool IsLobbyRoomActive();
    /// <summary>
    /// isClientDisconnect defaults to false, so a bare Reconnect() passes false;
    /// SetClientDisconnect and IsClientDisconnect set and read a flag of the same name.
    /// </summary>
    void Reconnect(bool isClientDisconnect = false);
    /// <summary>
    /// Two overloads: one takes an explicit server address and port, and the parameterless one
    /// leaves the target to the implementation.
    /// </summary>
    void StartConnectToServer(string serverIp, int serverPort);
    void StartConnectToServer();
    void CreateBattleRoom(string nameBandleMap);

    //ввод в игру
    void ShotEvents(List<ShootData> data);
    /// <summary>
    /// Sends a UnityEngine Vector3 direction; RotateTargetingEvent pairs a spawn id with a Vector3
    /// position instead.
    /// </summary>
    void RotateEvent(Vector3 vectorForwadr);
    void RotateTargetingEvent(int spawn, Vector3 position);


    /// <summary>
    /// Each of these battle requests takes no arguments.
    /// </summary>
    void WannaPlayEvent();
    void LeaveEvent();
    void ReviveEvent();
    void RequestStatsEvent();
    void DisableBots();

    /// <summary>
    /// Public chat is started, used and stopped through three calls that match IChatEntity's
    /// methods of the same names.
    /// </summary>
    void StartPublicMessaging();
    void SendPublicMessage(string message);
    void StopPublicMessaging();

    /// <summary>
    /// Squad chat has no start or stop step, only fetch and send.
    /// </summary>
    void GetSquadMessages();
    void SendSquadMessage(string msg);

    void UpdateUsername(string uname);

    void SetAvatar(string uname);
    void UpdateBanner(string uname);

    void RestoreEnergy();

    /// <summary>
    /// Account-level requests: wipe the player, fetch a player by uid, and fetch awards.
    /// </summary>
    void WipePlayer();
    void GetPlayer(string uid);
    void GetAwards();

    /// <summary>
    /// Equipment follows a buy-then-set pair of calls, separately for weapons and for armory.
    /// </summary>
    void BuyWeapon(string uweapon);
    void SetWeapon(string uweapon);

    void BuyArmory(string uarmor);
    void SetArmory(string uarmor);
    /// <summary>
    /// Upgrades take three calls: start with an upgrade id, then force or finish with no arguments,
    /// so the pending upgrade has to be held somewhere between the calls.
    /// </summary>
    void StartUpgradeWeapon(string upgrade);
    void ForceUpgradeWeapon();
    void FinishUpgradeWeapon();
    void StartUpgradeArmory(string uwupgrade);
    void ForceUpgradeArmory();
    void FinishUpgradeArmory();

    /// <summary>
    /// Pairs a pack id with a store receipt string.
    /// </summary>
    void ExecutePayment(string packID, string receipt);
    /// <summary>
    /// Takes a list, so several subscriptions are validated in one request.
    /// </summary>
    void SubscriptionValidate(List<SubsSubscriptionValidate> data);

    //аватарки
    void BuyAvatar(string uavatar);

    void BuyEmblem(string eid);

    void BuyWeaponPaint(string upaint);


    void BuyArmoryPaint(string upaint);

    //ССlan
    void СreateSquad(string name, string type);

    /// <summary>
    /// Squad requests name squads by string ids and members by account id strings.
    /// </summary>
    void FindSquad(string name);
    void SuggestSquad();
    void GetSquad(string usid);
    void IncreaseSquad();
    void UpdateSquadName(string uname);
    void JoinSquad(string usid);
    void LeaveSquad();
    void KickSquad(string duuid);
    void UpdateSquadInfo(string sdesk);
    void GetSquadBattles();
    void JoinSquadBattle(string unicJoinMapName);
    void SetEmblem(string eid);
    void AcceptSquadJoin(string accountId);
    void ApplyToJoinSquad(string squadId);
    void CheckSquadJoinRequest();
    void DeclineAllSquadJoin();
    void DeclineSquadJoin(string accountId);
    void GetSquadJoinRequests();
    void UpdateSquadType(string utype);
    void GetPlayerGroup(string tournamentId, bool isActual);
    void GetSquadGroup(string tournamentId, bool isActual);

    /// <summary>
    /// isLobby records where the ticket purchase is made; IShopEntity.BuyTicketsPack takes a
    /// matching flag.
    /// </summary>
    void BuyTicketsPack(bool isLobby, int amount);
    /// <summary>
    /// The one request with a result callback, which receives a long.
    /// </summary>
    void SyncClient(Action<long> result);
    void AwardAchievement(string aid);
    void AwardDailyQuest(string qid);
    void StartBattle(string mapName, BattleType mode);
    void ReadyToJoin();
    /// <summary>
    /// Ability requests pass the resource type as a string, not as the AbilityResourceType enum.
    /// </summary>
    void ThrowGrenade(string resourceType);
    void ChangePosition(string resourceType);
    void StartNightVision(string resourceType);
    /// <summary>
    /// Tutorial progress is reported by stage number, and single steps by string.
    /// </summary>
    void TrackTutorial(int currentStage);
    void TrackTutorialStep(string tutorialStep);
    /// <summary>
    /// Attribution data is sent as an ad id plus three further strings.
    /// </summary>
    void TrackAttribution(string ad_id, string st1, string st2, string st3);
    void Adv(string hashCode);
    void AdvEnergy(string hashCode);
    void ReportDownloadTime(int timeLoadingInSeconds, string IP);
    void TestActionAwardBattle();
    void GetNews();
    /// <summary>
    /// Both debug commands take three string arguments.
    /// </summary>
    void DebugCommand(string arg1, string arg2, string arg3);
    void DebugCommand2(string arg1, string arg2, string arg3);
    int GetLagValue();
    bool IsClientDisconnect();
    void EnableDailyVisitAwards();
    void GetDailyQuests();
}
