/// <summary>
/// Pairs the source player's model with the target player's model for one shot. Both are interface
/// references, so either may be null.
/// </summary>
public struct ShotData
{
    public IPrimitivePlayerModel sourcePlayerModel;
    public IPrimitivePlayerModel targetPlayerModel;

    public ShotData(IPrimitivePlayerModel sourcePlayerModel, IPrimitivePlayerModel targetPlayerModel)
    {
        this.sourcePlayerModel = sourcePlayerModel;
        this.targetPlayerModel = targetPlayerModel;
    }
}
