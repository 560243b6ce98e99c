/// <summary>
/// Holds a spawn number and x, y, z floats for broadcast.
/// </summary>
public class rotatePlayersBroadcastEvent
{
	public int spawn;
	public float x;
	public float y;
	public float z;
}
