/// <summary>
/// A public-field record holding the values of one enemy-hit broadcast, including a HitBodyType.
/// </summary>
public class hitEnemyBroadcast
{
	public int sid;
	public int tid;
	public int points;
	public HitBodyType pbody;
	public int php;
	public int hp;
}
