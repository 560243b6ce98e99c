/*
 * Turns network failures into player-facing messages and reconnect actions. The constructor
 * subscribes handlers to the provider's connection, login and join-room events and to the
 * ResponseError event of each request in its event aggregator, and Dispose removes the same
 * handlers. Most request errors go through ErrorHandleResponseTypical, which looks the code up in
 * a table and, by its severity, shows a window that reconnects, shows a window that does nothing
 * on close, or only logs. Connection, login and join-room errors also raise a CEError through
 * CustomEventDelegate. This class listens to that delegate itself and may show an error window for
 * it.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using UnityEngine;

/// <summary>
/// Holds the provider reference from construction until Dispose. Every subscription made in the
/// constructor must be undone in Dispose, or the provider keeps this instance alive and its
/// handlers keep firing.
/// </summary>
public class ErrorsEntity : IErrors, IDisposable
{
    /// <summary>
    /// Provider whose events are subscribed. It is also used for Reconnect(false) in several close
    /// actions, while other paths reach the provider through the GameEnvironment singleton instead.
    /// </summary>
    private INetworkProvider _network;

    /// <summary>
    /// Raised only when SetEmblem fails with code 372. It starts with an empty handler, so invoking
    /// it with no outside subscribers does not hit a null delegate.
    /// </summary>
    public event Action ActionErrorSetEmblemTooOften = () => { };

    /// <summary>
    /// Maps server result codes to a severity that ErrorHandleResponseTypical uses to pick its
    /// behavior. Lookups go by ID only, so names repeated under different IDs do not interfere. If
    /// an ID were listed twice, List.Find would return the first entry. IDs not listed here take
    /// the unknown-code path, which reconnects on close.
    /// </summary>
    private readonly List<ErrorServerLogic> _errorLogicList = new List<ErrorServerLogic>
    {
        new ErrorServerLogic(201, "UNKNOWN_ERROR", ErrorServerType.ERROR),
        new ErrorServerLogic(202, "UNKNOWN_ERROR_LOBBY", ErrorServerType.ERROR),
        new ErrorServerLogic(203, "UNKNOWN_ERROR_BATTLE", ErrorServerType.ERROR),
        new ErrorServerLogic(204, "SET_USERNAME_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(205, "SET_USERNAME_INVALID", ErrorServerType.ERROR),
        new ErrorServerLogic(206, "SET_BANNER_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(207, "SET_BANNER_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(209, "BUY_WEAPON_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(210, "BUY_WEAPON_DUPLICATE", ErrorServerType.ERROR),
        new ErrorServerLogic(211, "BUY_WEAPON_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(212, "BUY_WEAPON_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(213, "BUY_WEAPON_LEVEL_LOCKED", ErrorServerType.ERROR),
        new ErrorServerLogic(214, "BUY_ARMORY_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(215, "BUY_ARMORY_DUPLICATE", ErrorServerType.ERROR),
        new ErrorServerLogic(216, "BUY_ARMORY_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(217, "BUY_ARMORY_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(218, "BUY_ARMORY_LEVEL_LOCKED", ErrorServerType.ERROR),
        new ErrorServerLogic(219, "SET_WEAPON_DIDNT_HAVE", ErrorServerType.ERROR),
        new ErrorServerLogic(220, "SET_WEAPON_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(221, "SET_ARMORY_DIDNT_HAVE", ErrorServerType.ERROR),
        new ErrorServerLogic(222, "SET_ARMORY_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(223, "UPGRADE_WEAPON_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(224, "UPGRADE_WEAPON_DUPLICATE", ErrorServerType.ERROR),
        new ErrorServerLogic(225, "UPGRADE_WEAPON_LEVEL_FAILED", ErrorServerType.ERROR),
        new ErrorServerLogic(226, "UPGRADE_WEAPON_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(227, "UPGRADE_WEAPON_IN_PROGRESS", ErrorServerType.ERROR),
        new ErrorServerLogic(228, "FORCE_UPGRADE_WEAPON_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(229, "FORCE_UPGRADE_WEAPON_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(230, "FORCE_UPGRADE_WEAPON_TOO_LATE", ErrorServerType.ERROR),
        new ErrorServerLogic(231, "UPGRADE_ARMORY_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(232, "UPGRADE_ARMORY_DUPLICATE", ErrorServerType.ERROR),
        new ErrorServerLogic(233, "UPGRADE_ARMORY_LEVEL_FAILED", ErrorServerType.ERROR),
        new ErrorServerLogic(234, "UPGRADE_ARMORY_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(235, "UPGRADE_ARMORY_IN_PROGRESS", ErrorServerType.ERROR),
        new ErrorServerLogic(236, "FORCE_UPGRADE_ARMORY_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(237, "FORCE_UPGRADE_ARMORY_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(238, "FORCE_UPGRADE_ARMORY_TOO_LATE", ErrorServerType.ERROR),
        new ErrorServerLogic(239, "BUY_WEAPON_PAINT_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(240, "BUY_WEAPON_PAINT_LEVEL_LOCKED", ErrorServerType.ERROR),
        new ErrorServerLogic(241, "BUY_WEAPON_PAINT_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(242, "BUY_WEAPON_PAINT_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(243, "BUY_ARMORY_PAINT_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(244, "BUY_ARMORY_PAINT_LEVEL_LOCKED", ErrorServerType.ERROR),
        new ErrorServerLogic(245, "BUY_ARMORY_PAINT_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(246, "BUY_ARMORY_PAINT_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(250, "RESTORE_ENERGY_ALREADY_FULL", ErrorServerType.ERROR),
        new ErrorServerLogic(251, "RESTORE_ENERGY_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(252, "RESTORE_ENERGY_SOCIAL_ALREADY_FULL", ErrorServerType.ERROR),
        new ErrorServerLogic(253, "RESTORE_ENERGY_SOCIAL_TIMEOUT", ErrorServerType.ERROR),
        new ErrorServerLogic(254, "START_PUBLIC_MESSAGING_TWICE", ErrorServerType.LOG),
        new ErrorServerLogic(255, "STOP_PUBLIC_MESSAGING_TWICE", ErrorServerType.LOG),
        new ErrorServerLogic(256, "SEND_PUBLIC_MESSAGE_TOO_LONG", ErrorServerType.WARNING),
        new ErrorServerLogic(257, "SEND_PUBLIC_MESSAGE_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(258, "GET_SQUAD_MESSAGES_NO_SQUAD", ErrorServerType.LOG),
        new ErrorServerLogic(259, "SEND_SQUAD_MESSAGE_NO_SQUAD", ErrorServerType.LOG),
        new ErrorServerLogic(260, "SEND_SQUAD_MESSAGE_TOO_LONG", ErrorServerType.WARNING),
        new ErrorServerLogic(261, "CREATE_SQUAD_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(262, "CREATE_SQUAD_DUPLICATE", ErrorServerType.WARNING),
        new ErrorServerLogic(263, "CREATE_SQUAD_ALREADY_EXIST", ErrorServerType.WARNING),
        new ErrorServerLogic(264, "CREATE_SQUAD_INVALID_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(273, "INCREASE_SQUAD_ALREADY_FULL", ErrorServerType.WARNING),
        new ErrorServerLogic(274, "INCREASE_SQUAD_ACCESS_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(275, "INCREASE_SQUAD_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(276, "UPDATE_SQUADNAME_INVALID_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(277, "UPDATE_SQUADNAME_DUPLICATE", ErrorServerType.WARNING),
        new ErrorServerLogic(278, "UPDATE_SQUADNAME_ACCESS_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(279, "UPDATE_SQUADNAME_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(280, "FINISH_UPGRADE_WEAPON_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(281, "FINISH_UPGRADE_WEAPON_EARLY", ErrorServerType.ERROR),
        new ErrorServerLogic(282, "FINISH_UPGRADE_ARMORY_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(283, "FINISH_UPGRADE_ARMORY_EARLY", ErrorServerType.ERROR),
        new ErrorServerLogic(284, "AWARD_ACHIEVEMENT_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(285, "AWARD_ACHIEVEMENT_NOT_FINISHED", ErrorServerType.ERROR),
        new ErrorServerLogic(286, "AWARD_ACHIEVEMENT_ALREADY_FINISHED", ErrorServerType.ERROR),
        new ErrorServerLogic(287, "AWARD_QUEST_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(288, "AWARD_QUEST_NOT_FINISHED", ErrorServerType.ERROR),
        new ErrorServerLogic(289, "AWARD_QUEST_ALREADY_FINISHED", ErrorServerType.ERROR),
        new ErrorServerLogic(290, "JOIN_SQUAD_ALREADY_HAS", ErrorServerType.WARNING),
        new ErrorServerLogic(291, "JOIN_SQUAD_IS_FULL", ErrorServerType.WARNING),
        new ErrorServerLogic(292, "LEAVE_SQUAD_IS_EMPTY", ErrorServerType.WARNING),
        new ErrorServerLogic(293, "UPDATE_SQUAD_INFO_ACCESS_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(294, "UPDATE_SQUAD_INFO_INVALID_TEXT", ErrorServerType.WARNING),
        new ErrorServerLogic(295, "SQUAD_PLAYER_NOT_MASTER", ErrorServerType.WARNING),
        new ErrorServerLogic(297, "START_BATTLE_LEVEL_LOW", ErrorServerType.ERROR),
        new ErrorServerLogic(298, "START_BATTLE_LEVEL_INVALID", ErrorServerType.ERROR),
        new ErrorServerLogic(299, "START_BATTLE_MODE_INVALID", ErrorServerType.ERROR),
        new ErrorServerLogic(300, "START_BATTLE_LOW_ENERGY", ErrorServerType.ERROR),
        new ErrorServerLogic(301, "REVIVE_NOT_DEAD", ErrorServerType.WARNING),
        new ErrorServerLogic(302, "REVIVE_NOT_ENOUGH_TICKETS", ErrorServerType.WARNING),
        new ErrorServerLogic(303, "PAYMENT_PACK_UNKOWN_ID", ErrorServerType.ERROR),
        new ErrorServerLogic(304, "PAYMENT_PACK_PLATFORM_FAILED", ErrorServerType.ERROR),
        new ErrorServerLogic(305, "PAYMENT_PACK_DISABLED", ErrorServerType.WARNING),
        new ErrorServerLogic(306, "PAYMENT_STORE_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(307, "PAYMENT_VALIDATION_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(308, "PAYMENT_DUPLICATE_OFFER_PACK", ErrorServerType.WARNING),
        new ErrorServerLogic(309, "PAYMENT_INVALID_OFFER_LEVEL", ErrorServerType.WARNING),
        new ErrorServerLogic(310, "KICK_SQUAD_ACCESS_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(311, "KICK_SQUAD_TARGET_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(312, "KICK_SQUAD_MYSELF_FAILED", ErrorServerType.WARNING),
        new ErrorServerLogic(315, "JOIN_SQUAD_BATTLE_LOW_LEVEL", ErrorServerType.ERROR),
        new ErrorServerLogic(316, "JOIN_SQUAD_BATTLE_LOW_ENERGY", ErrorServerType.ERROR),
        new ErrorServerLogic(317, "JOIN_SQUAD_BATTLE_INVALID_TEAM", ErrorServerType.ERROR),
        new ErrorServerLogic(318, "JOIN_SQUAD_BATTLE_ROOM_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(319, "JOIN_SQUAD_BATTLE_ROOM_NAME_INVALID", ErrorServerType.ERROR),
        new ErrorServerLogic(320, "UPGRADE_WEAPON_INVALID_WEAPON", ErrorServerType.ERROR),
        new ErrorServerLogic(321, "UPGRADE_ARMORY_INVALID_ARMORY", ErrorServerType.ERROR),
        new ErrorServerLogic(322, "BUY_TICKETS_PACK_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(323, "ADMIN_CHANGE_RESOURCE_WRONG_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(324, "ADMIN_CHANGE_RESOURCE_WRONG_VALUE", ErrorServerType.WARNING),
        new ErrorServerLogic(327, "TRACK_TUTORIAL_STEP_TOO_LOW", ErrorServerType.WARNING),
        new ErrorServerLogic(328, "UPDATE_SQUADNAME_SAME_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(329, "START_BATTLE_SQUAD_EMPTY", ErrorServerType.WARNING),
        new ErrorServerLogic(330, "SEND_PUBLIC_MESSAGE_EMPTY", ErrorServerType.LOG),
        new ErrorServerLogic(331, "JOIN_SQUAD_BATTLE_ROOM_FULL", ErrorServerType.WARNING),
        new ErrorServerLogic(332, "SEND_SQUAD_MESSAGE_EMPTY", ErrorServerType.LOG),
        new ErrorServerLogic(333, "SET_AVATAR_UNKNOWN", ErrorServerType.ERROR),
        new ErrorServerLogic(334, "SET_AVATAR_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic (335,"BUY_AVATAR_UNKNOWN",ErrorServerType.ERROR),
        new ErrorServerLogic(336, "BUY_AVATAR_ALREADY_HAVE", ErrorServerType.ERROR),
        new ErrorServerLogic(337, "BUY_AVATAR_LOW_LEVEL", ErrorServerType.ERROR),
        new ErrorServerLogic(338, "BUY_AVATAR_WITHOUT_UNLOCK", ErrorServerType.ERROR),
        new ErrorServerLogic(339, "BUY_AVATAR_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(340, "BUY_AVATAR_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(341, "BUY_EMBLEM_SQUAD_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(342, "BUY_EMBLEM_UNKNOWN", ErrorServerType.WARNING),
        new ErrorServerLogic(343, "BUY_EMBLEM_ALREADY_HAVE", ErrorServerType.WARNING),
        new ErrorServerLogic(344, "BUY_EMBLEM_WITHOUT_UNLOCK", ErrorServerType.WARNING),
        new ErrorServerLogic(345, "BUY_EMBLEM_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(346, "BUY_EMBLEM_NOT_ENOUGH_REAL",ErrorServerType.ERROR),
        new ErrorServerLogic(347, "SET_EMBLEM_SQUAD_NOT_FOUND" , ErrorServerType.WARNING),
        new ErrorServerLogic(348, "SET_EMBLEM_PLAYER_NOT_FOUNDER", ErrorServerType.WARNING),
        new ErrorServerLogic(349, "SET_EMBLEM_UNKNOWN" , ErrorServerType.ERROR),
        new ErrorServerLogic(350, "SET_EMBLEM_DONT_HAVE", ErrorServerType.ERROR),
        new ErrorServerLogic(351, "TORVELIN_SHOP_NOT_ENOUGH_MONEY", ErrorServerType.WARNING),
        new ErrorServerLogic(352, "IOS_SHOP_SERVER_UNAVAILABLE", ErrorServerType.WARNING),
        new ErrorServerLogic(353, "START_BATTLE_WRONG_MATERING", ErrorServerType.ERROR),
        new ErrorServerLogic(354, "SQUAD_BATTLE_WRONG_MAP", ErrorServerType.ERROR),
        new ErrorServerLogic(355, "JOIN_SQUAD_BATTLE_LOW_MASTERING", ErrorServerType.ERROR),
        new ErrorServerLogic(360, "AVATAR_NOT_FOUND", ErrorServerType.ERROR),
        new ErrorServerLogic(361, "BUY_AVATAR_ALREADY_HAS", ErrorServerType.ERROR),
        new ErrorServerLogic(362, "BUY_AVATAR_UNAVAILABLE", ErrorServerType.ERROR),
        new ErrorServerLogic(363, "BUY_AVATAR_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(364, "BUY_AVATAR_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(365, "SET_AVATAR_NO_AVATAR", ErrorServerType.ERROR),
        new ErrorServerLogic(366, "EMBLEM_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(367, "BUY_EMBLEM_ALREADY_HAS", ErrorServerType.WARNING),
        new ErrorServerLogic(368, "BUY_EMBLEM_UNAVAILABLE", ErrorServerType.WARNING),
        new ErrorServerLogic(369, "BUY_EMBLEM_NOT_ENOUGH_MONEY", ErrorServerType.ERROR),
        new ErrorServerLogic(370, "BUY_EMBLEM_NOT_ENOUGH_REAL", ErrorServerType.ERROR),
        new ErrorServerLogic(371, "SET_EMBLEM_NO_EMBLEM" , ErrorServerType.WARNING),
        new ErrorServerLogic(372, "SET_EMBLEM_TOO_OFTEN" , ErrorServerType.WARNING),
        new ErrorServerLogic(373, "JOIN_BATTLE_ROOM_NOT_FOUND" , ErrorServerType.WARNING),
        new ErrorServerLogic(374, "JOIN_BATTLE_ROOM_FULL" , ErrorServerType.WARNING),
        new ErrorServerLogic(375, "START_BATTLE_BAD_ROOM_CONFIG" , ErrorServerType.WARNING),
        new ErrorServerLogic(380, "RATING_DEATH_MATCH_NOT_AVAILABLE", ErrorServerType.ERROR),
        new ErrorServerLogic(400, "ADV_LEVEL_TO_LOW" , ErrorServerType.WARNING),
        new ErrorServerLogic(401, "ADV_BAD_PLATFORM" , ErrorServerType.WARNING),
        new ErrorServerLogic(402, "ADV_BAD_CODE" , ErrorServerType.WARNING),
        new ErrorServerLogic(405, "BUY_TICKETS_PACK_UNKNOWN_ITEM" , ErrorServerType.WARNING),
        new ErrorServerLogic(406, "GRENADE_NOT_ENOUGH_RESOURCE" , ErrorServerType.WARNING),
        new ErrorServerLogic(410, "BUY_ARMOR_NEED_UNLOCK" , ErrorServerType.ERROR),
        new ErrorServerLogic(411, "BUY_ARMOR_PAINT_NEED_UNLOCK" , ErrorServerType.ERROR),
        new ErrorServerLogic(412, "BUY_WEAPON_NEED_UNLOCK" , ErrorServerType.ERROR),
        new ErrorServerLogic(413, "BUY_WEAPON_PAINT_NEED_UNLOCK" , ErrorServerType.ERROR),
        new ErrorServerLogic(414, "BUY_AVATAR_NEED_UNLOCK" , ErrorServerType.ERROR),
        new ErrorServerLogic(415, "BUY_EMBLEM_NEED_UNLOCK" , ErrorServerType.ERROR),
        
        new ErrorServerLogic(10000, "SQUAD_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(10001, "SQUAD_INVALID_UUID", ErrorServerType.WARNING),
        new ErrorServerLogic(10002, "SQUAD_INVALID_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(10003, "PLAYER_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(10004, "PLAYER_INVALID_NAME", ErrorServerType.WARNING),
        new ErrorServerLogic(10005, "PLAYER_NOT_IN_SQUAD", ErrorServerType.WARNING),
        new ErrorServerLogic(10006, "SQUADPLAYER_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(10007, "PUBLIC_CHAT_NOT_FOUND", ErrorServerType.WARNING),
        new ErrorServerLogic(10008, "INTERNAL_ERROR", ErrorServerType.ERROR),
        new ErrorServerLogic(10009, "NOT_IMPLEMENTED", ErrorServerType.LOG),
        new ErrorServerLogic(10010, "MISSING_PARAMETER", ErrorServerType.WARNING),
        new ErrorServerLogic (10011,"DUPLICATE_LOGIN",ErrorServerType.LOG)
    };
    
    /// <summary>
    /// Subscriptions start as soon as the object is built, so errors raised after this point are
    /// handled even before any other call. The network argument must be non-null and must have its
    /// EventsAgregator ready, because both are dereferenced immediately.
    /// </summary>
    public ErrorsEntity(INetworkProvider network)
    {
        // Stored before subscribing, because the handlers read _network when they fire.
        _network = network;
        
        // SmartFox-style BaseEvent handlers for room joining, login and connection loss come
        // first. All the remaining ones are (code, response) request error handlers.
        _network.ActionOnJoinRoomError += ErrorHandleJoinRoomError;
        
        _network.ActionOnLoginError += ErrorHandleLoginError;
        
        _network.ActionOnConnectionLost += ErrorHandleConnectionLost;
        
        // Name changes use their own handler, which shows a name-specific title and appends the
        // result code.
        _network.EventsAgregator.UpdateUserNameEvent.ResponseError += ErrorHandleResponseUpdateUserName;
        
        _network.EventsAgregator.StartNightVisionEvent.ResponseError += ErrorHandleResponseTypical;
        
        // Payment failures bypass the severity table and always show a payment info window.
        _network.EventsAgregator.ExecutePaymentEvent.ResponseError += ErrorHandleResponsePayment;
        
        _network.EventsAgregator.ReviveEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.StartPublicMessagingEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.SendPublicMessageEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.StopPublicMessagingEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.GetSquadMessagesEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.SendSquadMessageEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.FinishUpgradeWeaponEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.ForceUpgradeWeaponEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.StartUpgradeWeaponEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.SetAvatarEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.UpdateBannerEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.RestoreEnergyEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.GetAwardsEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyWeaponEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.SetWeaponEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyArmoryEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.StartUpgradeArmoryEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.ForceUpgradeArmoryEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.FinishUpgradeArmoryEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.SetArmoryEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyAvatarEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyEmblemEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyWeaponPaintEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.BuyArmoryPaintEvent.ResponseError += ErrorHandleResponseTypical;
        
        // The squad handlers from here on special-case one code each and pass every other code on
        // to ErrorHandleResponseTypical.
        _network.EventsAgregator.CreateSquadEvent.ResponseError += ErrorHandleCreateSquad;
        
        _network.EventsAgregator.IncreaseSquadEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.UpdateSquadNameEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.JoinSquadEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.LeaveSquadEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.KickSquadEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.UpdateSquadInfoEvent.ResponseError += ErrorHandleResponseTypical;
        
        // A full squad battle room (331) sends the player back to the Lobby scene.
        _network.EventsAgregator.JoinSquadBattleEvent.ResponseError += ErrorHandleJoinSquadBattle;
        
        // Only code 372 produces a window for emblem setting, and it also raises
        // ActionErrorSetEmblemTooOften.
        _network.EventsAgregator.SetEmblemEvent.ResponseError += ErrorHandleResponseSetEmblem;
        
        _network.EventsAgregator.BuyTicketsPackLobbyEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyTicketsPackBattleEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.AwardAchievementEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.AwardDailyQuestEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.StartBattleEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.ReadyToJoinEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackTutorialEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackTutorialStepEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackAttributionEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.AdvEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.AdvEnergyEvent.ResponseError += ErrorHandleResponseTypical;
        _network.EventsAgregator.SubscriptionValidateEvent.ResponseError += ErrorHandleResponseTypical;

        _network.EventsAgregator.UpdateSquadTypeEvent.ResponseError += ErrorHandleUpdateSquadType;
        
        _network.EventsAgregator.ApplyToJoinSquadEvent.ResponseError += ErrorHandleApplyToJoinSquadRequest;
        
        // Accept and decline share one handler, because both can fail with the same
        // already-in-squad and expired codes.
        _network.EventsAgregator.AcceptSquadJoinEvent.ResponseError += ErrorHandleAcceptJoinSquadRequest;
        
        _network.EventsAgregator.DeclineSquadJoinEvent.ResponseError += ErrorHandleAcceptJoinSquadRequest;
        
        _network.EventsAgregator.DeclineAllSquadJoinEvent.ResponseError += ErrorHandleResponseTypical;
        
        _network.EventsAgregator.GetSquadJoinRequestsEvent.ResponseError += ErrorHandleResponseTypical;
        
        // Static subscription. It lets this instance receive the CEError events it raises itself,
        // and those raised elsewhere. Without the matching removal in Dispose, the static delegate
        // would keep this object reachable.
        CustomEventDelegate.ActionCustomEvent += CustomEventError;
    }
    
    /// <summary>
    /// Mirrors the constructor subscription by subscription, using the same method groups. A
    /// handler added in one place but not removed in the other would either leak or stay attached
    /// after disposal. Calling Dispose twice just removes handlers that are already gone.
    /// </summary>
    public void Dispose()
    {
        _network.ActionOnJoinRoomError -= ErrorHandleJoinRoomError;
        _network.ActionOnLoginError -= ErrorHandleLoginError;
        _network.ActionOnConnectionLost -= ErrorHandleConnectionLost;
        _network.EventsAgregator.UpdateUserNameEvent.ResponseError -= ErrorHandleResponseUpdateUserName;
        _network.EventsAgregator.StartNightVisionEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.ExecutePaymentEvent.ResponseError -= ErrorHandleResponsePayment;
        _network.EventsAgregator.ReviveEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.StartPublicMessagingEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.SendPublicMessageEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.StopPublicMessagingEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.GetSquadMessagesEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.SendSquadMessageEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.FinishUpgradeWeaponEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.ForceUpgradeWeaponEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.StartUpgradeWeaponEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.SetAvatarEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.UpdateBannerEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.RestoreEnergyEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.GetAwardsEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyWeaponEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.SetWeaponEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyArmoryEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.StartUpgradeArmoryEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.ForceUpgradeArmoryEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.FinishUpgradeArmoryEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.SetArmoryEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyAvatarEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyEmblemEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyWeaponPaintEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyArmoryPaintEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.CreateSquadEvent.ResponseError -= ErrorHandleCreateSquad;
        _network.EventsAgregator.IncreaseSquadEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.UpdateSquadNameEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.JoinSquadEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.LeaveSquadEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.KickSquadEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.UpdateSquadInfoEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.JoinSquadBattleEvent.ResponseError -= ErrorHandleJoinSquadBattle;
        _network.EventsAgregator.SetEmblemEvent.ResponseError -= ErrorHandleResponseSetEmblem;
        _network.EventsAgregator.BuyTicketsPackLobbyEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.BuyTicketsPackBattleEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.AwardAchievementEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.AwardDailyQuestEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.StartBattleEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.ReadyToJoinEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackTutorialEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackTutorialStepEvent.ResponseError -= ErrorHandleResponseTypical;
        _network.EventsAgregator.TrackAttributionEvent.ResponseError -= ErrorHandleResponseTypical;                          
        _network.EventsAgregator.AdvEvent.ResponseError -= ErrorHandleResponseTypical;  
        _network.EventsAgregator.AdvEnergyEvent.ResponseError -= ErrorHandleResponseTypical;              
        _network.EventsAgregator.SubscriptionValidateEvent.ResponseError -= ErrorHandleResponseTypical;
        
        _network.EventsAgregator.UpdateSquadTypeEvent.ResponseError -= ErrorHandleUpdateSquadType;
        
        _network.EventsAgregator.ApplyToJoinSquadEvent.ResponseError -= ErrorHandleApplyToJoinSquadRequest;
        
        _network.EventsAgregator.AcceptSquadJoinEvent.ResponseError -= ErrorHandleAcceptJoinSquadRequest;
        
        _network.EventsAgregator.DeclineSquadJoinEvent.ResponseError -= ErrorHandleAcceptJoinSquadRequest;
        
        _network.EventsAgregator.DeclineAllSquadJoinEvent.ResponseError -= ErrorHandleResponseTypical;
        
        _network.EventsAgregator.GetSquadJoinRequestsEvent.ResponseError -= ErrorHandleResponseTypical;
        
        // Removed last, matching the order in which it was added.
        CustomEventDelegate.ActionCustomEvent -= CustomEventError;
    }
    
    
    /// <summary>
    /// Reads the "reason" parameter from the lost-connection event. A kick gets a dedicated window
    /// with no button. Any other reason raises a ServerError CEError with ID 0. That CEError flows
    /// through CustomEventError into errorServerProcessingCode(0), whose close action calls
    /// Reconnect(false).
    /// </summary>
    private void ErrorHandleConnectionLost(BaseEvent evt)   
    {  
        // Direct cast: a missing key or a non-string value throws here, and a null reason would
        // throw at the Equals call below.
        string reason = (string)evt.Params["reason"];   
        Debug.Log("Connection was lost; reason is: " + reason);
        // Case-sensitive comparison, so only the exact lowercase "kick" gets the kick window.
        if (reason.Equals("kick"))   
        {
            // Uses the no-button window, so this path offers the player no reconnect action.
            MsgErrorNoButton.Open(Localization.CheckKey("TK_ERROR_SERVER_TITLE"),
                Localization.CheckKey("TK_ERROR_SERVER_KICK_10011"));    
        }         
        else {CustomEventDelegate.ActionCustomEvent(new CEError(){
                isShowWindow = !_network.IsClientDisconnect(),
                ServerResponseEvent = "OnConnectionLost",
                IDErrorServ = 0,
                Type = TypeErrors.ServerError,
                Title = Localization.CheckKey("TK_ERROR_SERVER_TITLE"),
                Desc = Localization.CheckKey("TK_ERROR_CONNECTIONLOST_DESC")}); 
        }
    }
    
    /// <summary>
    /// Logs the SmartFox code and message, then shows a login error window whose close calls
    /// Reconnect(false), with the server message appended after a newline. After that it also
    /// raises a CEError carrying the raw message.
    /// </summary>
    private void ErrorHandleLoginError(BaseEvent evt)
    {
        Debug.LogError("OnLoginError " + evt.Params["errorCode"] + " " + evt.Params["errorMessage"]);

        MsgError.Open(Localization.CheckKey("TK_ERROR_LOGIN_TITLE"),
                      Localization.CheckKey("TK_ERROR_LOGIN_DESC")+"\n" +evt.Params["errorMessage"],
                      () =>
                      {
                          // False is passed to Reconnect on every reconnect path in this class.
                          _network.Reconnect(false);
                      });
        
        // isShowWindow is not set, so whether a second window appears depends on CEError's default
        // for that field.
        CustomEventDelegate.ActionCustomEvent(new CEError(){
            ServerResponseEvent = "OnConnection",
            IDErrorServ = 0,
            Type = TypeErrors.ServerError,
            Title = Localization.CheckKey("TK_ERROR_SERVER_TITLE"),
            Desc = evt.Params["errorMessage"].ToString()});
    }

    /// <summary>
    /// Builds a description for a failed room join and hands it to the CEError pipeline instead of
    /// opening a window directly.
    /// </summary>
    private void ErrorHandleJoinRoomError(BaseEvent evt)
    {
        Debug.Log("Joined room error " + evt.Params["errorCode"] + " : " + evt.Params["errorMessage"]);

        // Direct cast from the params table: a value that is not a boxed int throws
        // InvalidCastException.
        int errorCode = (int) evt.Params["errorCode"];

        // Codes that are members of HandledErrorTypes get a specific localized text. Any other
        // code gets the generic connection-lost text with the code appended, for example code 99
        // becomes "<connection-lost text> №99".
        string errorDesc = IsHandledError(errorCode) ? GetHandledSfsxErrorDesc(errorCode) : string.Format("{0} №{1}", Localization.CheckKey("TK_ERROR_CONNECTIONLOST_DESC"), errorCode);

        // isShowWindow is not set here either, so whether this description is shown depends on
        // CEError's default.
        CustomEventDelegate.ActionCustomEvent(new CEError(){
            ServerResponseEvent = "OnJoinRoomError",
            IDErrorServ = 0,
            Type = TypeErrors.ServerError,
            Title = Localization.CheckKey("TK_ERROR_JOINROOM_TITLE"),
            Desc = errorDesc});
    }
    
    /// <summary>
    /// Shared handler for most request errors. The window text is always the server title plus "№ "
    /// and the code, whichever branch runs. The table only decides what happens on close, or
    /// whether a window appears at all.
    /// </summary>
    private void ErrorHandleResponseTypical(int resultResponse, IResponse response)
    {
        Debug.LogError("event " + response.Name + " errorCode: " + resultResponse);

        // Linear search through the table for each error. That is cheap at this list size and runs
        // only on failures.
        var findError = _errorLogicList.Find(f => f.ID == resultResponse);

        string title = Localization.CheckKey("TK_ERROR_SERVER_TITLE");
        // For example, code 256 gives "№ 256". The name string from the table entry is not used in
        // the text.
        string description = "№ " + resultResponse;

        if (findError != null)
        {
            // For example, 10008 maps to ERROR, 256 to WARNING and 254 to LOG, so they reconnect,
            // close quietly, or are only logged, respectively.
            switch (findError.EType)
            {
                // ERROR: closing the window reconnects through the stored provider.
                case ErrorServerType.ERROR:
                    MsgError.Open(title, description,
                        () => { _network.Reconnect(false); });
                    break;
                // WARNING: the same window, but closing it leaves the session as it is.
                case ErrorServerType.WARNING:
                    MsgError.Open(title, description,
                        () => { });
                    break;
                // LOG: no window. The Debug.LogError at the top of the method is the only trace.
                case ErrorServerType.LOG:
                    break;
                // Reached only if ErrorServerType gains a value that this switch does not list.
                default: throw new ArgumentOutOfRangeException();
            }
        }
        else
        {
            // Codes missing from the table, such as 393, are logged a second time with this
            // marker.
            Debug.LogError("ErrorHandleResponseTypical error not found id = " + resultResponse);
            // Unknown codes get the same window as ERROR, but they reconnect through the
            // GameEnvironment singleton. That requires its Instance to exist when the window is
            // closed.
            MsgError.Open(title, description,
                () => { MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Reconnect(false); });
        }
    }

    /// <summary>
    /// Handles both accept and decline failures. Only codes 290 and 393 produce a window. Every
    /// other code is only logged, and it does not fall back to the typical handler.
    /// </summary>
    private void ErrorHandleAcceptJoinSquadRequest(int result, IResponse response)
    {
        // 290 is the same code the table lists as JOIN_SQUAD_ALREADY_HAS, but here it is handled
        // without consulting the table.
        if(result == 290)
        {
            // Title and body are upper-cased after localization. The empty callbacks mean closing
            // changes nothing.
            MsgInfo.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE").ToUpper(),
                Localization.CheckKey("TK_ACCEPT_SQUAD_JOIN_REQUEST_ALREADY_HAS_DESC").ToUpper(), () => {},() => {},string.Empty);
        }
        else if (result == 393)
        {
            MsgInfo.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE").ToUpper(),
                Localization.CheckKey("TK_ACCEPT_SQUAD_JOIN_REQUEST_EXPIRED_DESC").ToUpper(), () => { }, () => { }, string.Empty);
        }
        else
        {
            // No window for other codes, so the player sees nothing for them.
            Debug.LogErrorFormat("ErrorHandleAcceptJoinSquadRequest. Error #{0}", result);
        }
    }

    /// <summary>
    /// Ignores the result code for display. It always shows the generic payment error, followed by
    /// the player's sid when GameEnvironment exists.
    /// </summary>
    private void ErrorHandleResponsePayment(int result, IResponse response) 
    {
        Debug.LogError("Error executePayment code : " + result);
        
        // HasInstance guards the sid lookup, so an empty string is shown instead of a failed
        // access when the environment is not yet created.
        MsgInfo.Open(Localization.CheckKey("TK_ERRORPAYMENT_NAME"),
                     Localization.CheckKey("TK_ERRORPAYMENT_DESK") + ": \n" + (MonoBehaviourSingleton<GameEnvironment>.HasInstance ? MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().sid : string.Empty), 
                     null, 
					 null,
                     string.Empty);
    }

    /// <summary>
    /// Name changes always show a window, whatever the code. The code is appended after "№" and
    /// closing does nothing.
    /// </summary>
    private void ErrorHandleResponseUpdateUserName(int result, IResponse response)
    {
        Debug.LogError("event " + response.Name + " errorCode: " + result);

        MsgError.Open(Localization.CheckKey("TK_ERROR_SETMYNAME_TITLE"),
            Localization.CheckKey("TK_ERROR_SETMYNAME_DESC") +" №" + result,
            () => { });
    }

    /// <summary>
    /// Only the too-often case (372) is surfaced to the player and to outside listeners. Other
    /// failures are only logged.
    /// </summary>
    private void ErrorHandleResponseSetEmblem(int result, IResponse response)
    {
        if(result == 372)
        {
            MsgInfo.Open(Localization.CheckKey("TK_ERROR_CHANGE_EMBLEM_OFTEN_TITLE").ToUpper(),
                Localization.CheckKey("TK_ERROR_CHANGE_EMBLEM_OFTEN_DESC").ToUpper(), () => {},() => {},string.Empty);
            // Raised after the window is opened, so subscribers can react, for example to restore
            // UI state, while the message is showing.
            ActionErrorSetEmblemTooOften();
        }
        else
        {
            Debug.LogErrorFormat("ErrorHandleResponseSetEmblem. Error #{0}", result);
        }
    }

    /// <summary>
    /// A duplicate squad name (262) gets a specific message on the loading-screen-front window.
    /// Every other code takes the table-driven path.
    /// </summary>
    private void ErrorHandleCreateSquad(int result, IResponse response)
    {
        if (result == 262)
        {
            // The front-loading-screen window is used so the message stays visible above any
            // loading overlay. Both callbacks are empty.
            MsgInfoFrontLoadingScreen.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE"),
                Localization.CheckKey("TK_ERROR_EXISTSQUADNAME_DESC"),()=> { },()=> { });
        }
        else
        {
            // Delegates here, so codes such as 263 or 264 still get their WARNING behavior from
            // the table.
            ErrorHandleResponseTypical(result, response);
        }
    }

    /// <summary>
    /// Code 429 means the squad type was changed too often and gets its own message. 429 is not in
    /// the table, so without this check it would take the unknown-code path and reconnect.
    /// </summary>
    private void ErrorHandleUpdateSquadType(int result, IResponse response)
    {
        if (result == 429)
        {
            MsgInfoFrontLoadingScreen.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE"),
                Localization.CheckKey("TK_ERROR_CHANGE_SQUAD_TYPE_OFTEN_DESC"),
                () => { },()=> { });
        }
        else
        {
            ErrorHandleResponseTypical(result, response);
        }
    }
    /// <summary>
    /// Code 395 means join requests were sent too often. It is also absent from the table and would
    /// otherwise trigger a reconnect through the typical handler.
    /// </summary>
    private void ErrorHandleApplyToJoinSquadRequest(int result, IResponse response)
    {
        if (result == 395)
        {
            MsgInfoFrontLoadingScreen.Open(Localization.CheckKey("TK_ERROR_SQUAD_TITLE"),
                Localization.CheckKey("TK_ERROR_SEND_SQUAD_REQUEST_OFTEN_DESC"),
                () => { },()=> { });
        }
        else
        {
            ErrorHandleResponseTypical(result, response);
        }
    }
    
    /// <summary>
    /// A full battle room (331) sends the player back to the lobby, whichever way the window is
    /// dismissed. The table lists 331 as a WARNING, so this check overrides that.
    /// </summary>
    private void ErrorHandleJoinSquadBattle(int result, IResponse response)
    {
        if (result == 331)
        {
            // StartLoadLobby is passed as both callbacks, so every way of closing leads to the
            // Lobby scene.
            MsgInfoFrontLoadingScreen.Open(Localization.CheckKey("TK_ERRORJOINBATTLE_NAME"), 
                                           Localization.CheckKey("TK_ERRORJOINBATTLEFULL_DESC"), 
                                           StartLoadLobby, 
                                           StartLoadLobby);
        }
        else
        {
            // Other join failures, such as 318 or 319, follow their table severity.
            ErrorHandleResponseTypical(result, response);
        }
    }

    /// <summary>
    /// Loads the scene by name. It must match the scene registered as "Lobby" in the build.
    /// </summary>
    private void StartLoadLobby()
    {
        LoadingScene.LoadScene("Lobby");
    }

    /// <summary>
    /// Reports whether errorCode equals the numeric value of any HandledErrorTypes member.
    /// GetHandledSfsxErrorDesc relies on this check before it casts the code.
    /// </summary>
    private bool IsHandledError(int errorCode)
    {
        bool res = false;

        // Checks every value, with no early exit. Each boxed enum value is unboxed to int by the
        // foreach conversion.
        foreach (int handledType in Enum.GetValues(typeof(HandledErrorTypes)))
        {
            if (handledType == errorCode)
                res = true;
        }
        // False when no member matches, including for negative codes or zero, unless the enum
        // defines that value.
        return res;
    }

    #region NEW ERROR
    /// <summary>
    /// Entry point for all CustomEventDelegate traffic. Events of other CustomEvent types are
    /// ignored. A CEError is unpacked and passed to setParametrsErrorWindow.
    /// </summary>
    private void CustomEventError(CustomEvent cEvent)
    {
        // Type test before the casts below, so those casts cannot fail.
        if (cEvent is CEError)
        {
            TypeErrors errorCode = ((CEError) cEvent).Type;
            int idErrorServer = ((CEError) cEvent).IDErrorServ;
            string Title = ((CEError) cEvent).Title;
            string Desc = ((CEError) cEvent).Desc;
            bool isShowWindow = ((CEError) cEvent).isShowWindow;
            // The window, if shown, uses the Title and Desc carried by the event, not the ones
            // computed from the error type.
            setParametrsErrorWindow(errorCode, idErrorServer, Title, Desc, isShowWindow);
        }
    }

    /// <summary>
    /// Opens the standard error window. The action runs when it closes.
    /// </summary>
    private void callErrorWindow(string titleError, string descError, Action action)
    {
        MsgError.Open(titleError,descError,action);
    }
    
    /// <summary>
    /// Computes the ErrorsData first, even when no window will be shown. An unknown TypeErrors
    /// therefore throws here regardless of isShowWindow. Only the CloseAction of the computed data
    /// is used.
    /// </summary>
    private void setParametrsErrorWindow(TypeErrors codeError, int IDErrorServer, string Title, string Desc,bool isShowWindow)
    {
        var error = errorProcessingCode(codeError, IDErrorServer);
        // For a connection loss while the client itself disconnected, isShowWindow is false, so
        // nothing appears and no reconnect is triggered.
        if (isShowWindow) callErrorWindow(Title, Desc, error.CloseAction);
    }

    /// <summary>
    /// Maps an error category to display data and a close action. ServerError uses the server ID,
    /// and the client categories use fixed keys.
    /// </summary>
    private ErrorsData errorProcessingCode(TypeErrors codeError, int IDErrorServer)
    {   
        // Every case below either replaces this value or throws, so this initial object is never
        // returned.
        var error = new ErrorsData();
        switch (codeError)
        {
            // For ServerError the ID is only formatted into text. Every server error closes with a
            // reconnect, including ID 0.
            case TypeErrors.ServerError: error = errorServerProcessingCode(IDErrorServer); 
                break;
            // The client error categories close without any action.
            case TypeErrors.ClientError1: error = setParametrsError("TK_ClientError1_NAME", "TK_ClientError1_DESC", delegate { }); 
                break;            
            case TypeErrors.ClientError2: error = setParametrsError("TK_ClientError2_NAME", "TK_ClientError2_DESC", delegate { }); 
                break;
            // ErrorErrors has empty texts but still reconnects through the GameEnvironment
            // singleton when closed.
            case TypeErrors.ErrorErrors: error = setParametrsError(String.Empty, String.Empty, () => MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Reconnect(false)); 
                break;
            // The parameter name and value are included, so the log shows which category was
            // unexpected.
            default: throw new ArgumentOutOfRangeException("codeError", codeError, null);
        }
        return error;
    }
    
    /// <summary>
    /// Forwards to setParametrsErrorServer without changes.
    /// </summary>
    private ErrorsData errorServerProcessingCode(int IDErrorServer)
    {
        return setParametrsErrorServer(IDErrorServer);
    }
        
    /// <summary>
    /// Утсановка параметров для окна ошибок 
    /// </summary>
    /// <param name="title">заголовок окна ошибок</param>
    /// <param name="desc">описание ошибок</param>
    /// <param name="action">действие после закрытия окна ошибок</param>
    private ErrorsData setParametrsError(string title, string desc, Action action)
    {
        // Packs the given values without looking them up. The keys are stored as passed and are
        // not localized here.
        return new ErrorsData()
        {
            Title = title, 
            Description = desc, 
            CloseAction = action
        };
    }
    
    /// <summary>
    /// Установка параметров для ошибок сервера
    /// </summary>
    private ErrorsData setParametrsErrorServer(int idError)
    {
        // Title and Description keep raw key text, not localized text. For example, idError 5
        // gives Description "TK_ERROR_NAME №5".
        return new ErrorsData()
        {
            Title = "TK_SERVERERROR_NAME",
            Description = "TK_ERROR_NAME" + " №" + idError,
            CloseAction =() => { MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Reconnect(false); }
        };
    }
    #endregion

    /// <summary>
    /// Gets handled error desc to show
    /// </summary>
    private string GetHandledSfsxErrorDesc(int errorCode)
    {
        // Empty string is returned for enum members without a case below.
        string errorDesc = string.Empty;

        // The cast does not validate the code, so callers check IsHandledError first.
        switch ((HandledErrorTypes) errorCode)
        {
            // Player and IP bans share one description.
            case HandledErrorTypes.SFSXERROR_PLAYER_BANNED:
            case HandledErrorTypes.SFSXERROR_PLAYERIP_BANNED:
                errorDesc = string.Format("{0}", Localization.CheckKey("TK_SFSXERROR_BANNED_DESC"));
                break;
            // Full server and full room share one description.
            case HandledErrorTypes.SFSXERROR_SERVER_FULL:
            case HandledErrorTypes.SFSXERROR_ROOM_FULL:
                errorDesc = string.Format("{0}", Localization.CheckKey("TK_SFSXERROR_FULLSERVER_DESC"));
                break;
            case HandledErrorTypes.SFSXERROR_ROOM_NOTEXIST:
                errorDesc = string.Format("{0}", Localization.CheckKey("TK_SFSXERROR_ROOMNOTEXIST_DESC"));
                break;
            // Reached for HandledErrorTypes members that this switch does not list. The caller
            // then places an empty description in the CEError.
            default:
                Debug.LogError("Error code: " + errorCode + " doesn't handled!");
                break;
        }
        return errorDesc;
    }
}
