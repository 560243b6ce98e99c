/// <summary>
/// Squad settings: one auto-property and eight public fields, all integers that start at zero.
/// </summary>
public class Squad
{
	public Squad()
	{
	}

	public int maxSquadNameLength { get; set; }
	public int createPrice;
	public int increaseSizePrice;
	public int maxSize;
	public int renamePrice;
	public int increaseSizeAmount;
	public int closedTypePrice;
	public int joinRequestSetInterval;
	public int typeSetInterval;
}
