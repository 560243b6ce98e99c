/// <summary>
/// Lobby context that adds nothing beyond reporting the VipContextLobby state tag.
/// </summary>
public class VipContextLobby : BaseStateContextLobby
{
    public VipContextLobby()
    {
    }

    public override StateTypeLobby State
    {
        get { return StateTypeLobby.VipContextLobby; }
    }
}
