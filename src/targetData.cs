/// <summary>
/// Target snapshot: integer id, hit points and a float x, y, z position.
/// </summary>
public class targetData
{
    public int id;
    public int hp;
    public float x;
    public float y;
    public float z;
}
