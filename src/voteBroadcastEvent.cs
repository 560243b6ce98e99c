/// <summary>
/// Vote notice carrying only the integer id it concerns.
/// </summary>
public class voteBroadcastEvent
{
    public int id;
}
