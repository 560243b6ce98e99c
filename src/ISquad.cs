/*
 * Squad contract: active and live squad battle lists, a request for battles to join, and restoring
 * and clearing squad message history. Events report ready rooms, a squad battle starting, league
 * changes, restored messages and the player's squad with its users.
 */
using System;
using System.Collections.Generic;

public interface ISquad : IDisposable
{
    event Action<List<RoomsSquad>> ActionReadyRoomsSquadData;
    event Action<msgs> ActionStartSquadBattle;
    event Action<LeagueId, bool> ActionSquadLeagueChanged;
    event Action ActionMessagesRestored;
    event Action<SquadData, List<SquadUserData>> ActionGetPlayerSquad;

    void GetSquadBattlesToJoin();
    List<RoomsSquad> GetActiveSquadBattlesList();
    List<RoomsSquad> GetLiveSquadBattlesList();
    void LoadDataComplete();
    void ClearSquadMessages();
    bool RestoreSquadMessagesFromServer();
    List<msgs> GetSavedMessageHistory();
}
