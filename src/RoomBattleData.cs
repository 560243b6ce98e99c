/*
 * RoomBattleData bundles a final room key, the room's settings and its spawn points, all filled by
 * one constructor. roomSettings and spawnPoints are plain public-field records with no behavior of
 * their own.
 */
using System.Collections.Generic;

public class RoomBattleData
{

	public string finalRoomId;
	public roomSettings RoomSettings;
	public List<spawnPoints> SpawnPoints = new List<spawnPoints>();

	public RoomBattleData(string finalRoomId, roomSettings roomSettings, List<spawnPoints> spawnPoints)
	{
		this.finalRoomId = finalRoomId;
		this.RoomSettings = roomSettings;
		// Stores the given list reference, replacing the empty list created by the field
		// initializer.
		this.SpawnPoints = spawnPoints;
	}

}

public class roomSettings
{
	public string roomId;
	public string roomName;
	public string roomDesc;
	public string roomIcon;
	public int maxPlayers;
	public int unlockLvl;
	public int energyPrice;
	public int comlexity;
}

public class spawnPoints
{
	public int id;
	public SpawnPointType type;
	public float x;
	public float y;
	public float z;
	public int value;
	public SpawnPointPosType pos;
}
