/// <summary>
/// Two integer properties, period and interval, which are both zero after the empty constructor.
/// </summary>
public class TimeBoostValue
{
	public TimeBoostValue()
	{
	}

	public int period { get; set; }
	public int interval { get; set; }
}
