/// <summary>
/// Spawn point of a room as received. type and pos stay strings here; the users parse them into
/// SpawnPointType and SpawnPointPosType.
/// </summary>
public class SpawnsBalanceDataDeserialize
{
	public int id;
	public string type;
	public string pos;
	public float x;
	public float y;
	public float z;
	public int value;
}
