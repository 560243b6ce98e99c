/// <summary>
/// Custom event carrying one long time value, the same shape as CEFocusOff but a different type.
/// </summary>
public class CEFocusOn : CustomEvent
{
	public long time;
}
