/// <summary>
/// Revive notice pairing an integer id with a spawn value.
/// </summary>
public class reviveBroadcastEvent
{
    public int id;
    public int spawn;
}
