/*
 * Public and squad chat contract: public messaging is started and stopped explicitly, and events
 * report incoming broadcasts and the public chat stopping.
 */
using System;

public interface IChatEntity : IDisposable
{
    event Action<msgs> ActionPublicMessageBroadcast;
    event Action<msgs> ActionSquadMessageBroadcast;
    event Action ActionPublicChatStopped;

    bool IsPublicChatActive();
    void SendPublicMessage(string msg);
    void StartPublicMessaging();
    void StopPublicMessaging();
    void GetSquadMessages();
    void SendSquadMessage(string msg);
    float GetChatDelayTimestamp(ChatType chatType);
}
