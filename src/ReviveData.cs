/// <summary>
/// Pairs a player id with the spawn id at which that player is revived.
/// </summary>
public struct ReviveData
{
    public int playerId;
    public int spawnId;

    public ReviveData(int playerId, int spawnId)
    {
        this.playerId = playerId;
        this.spawnId = spawnId;
    }
}
