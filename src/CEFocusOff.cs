/// <summary>
/// Custom event carrying one long time value; only its type tells it apart from CEFocusOn.
/// </summary>
public class CEFocusOff : CustomEvent
{
	public long time;
}
