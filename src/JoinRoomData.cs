/*
 * Payload of IBattleModel.ActionJoinBattleRoom, holding the room's spawn point list.
 */
using System.Collections.Generic;

public struct JoinRoomData
{
    public List<SpawnsBalanceDataDeserialize> spawnPointsList;
}
