/*
 * Contract for starting a battle from a lobby button and tracking whether the player is in battle,
 * plus its mode, map name and the last saved battle.
 */
using System;

public interface IBattle : IDisposable
{
    /// <summary>
    /// successCallback receives a BattleType and two strings, the same value types SaveLastBattle
    /// takes.
    /// </summary>
    void StartBattle(ButtonBattleItemContextLobby battle, Action<BattleType, string, string> successCallback);
    void InitReadyToJoin(Action result);
    void CompleteLoadingResources();
    void SetInBattle(bool isInBattle);
    TypeWindowInBattle GetModeWindow();
    BattleType GetBattleModeType();
    string GetStartedMapName();
    bool IsInBattle();
    LastBattleData GetLastBattleData();
    AnalyticsItemType GetLastBattleModeAnalytics();
    void SaveLastBattle(BattleType mode, string level, string location);
}
