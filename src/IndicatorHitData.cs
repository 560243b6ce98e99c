/// <summary>
/// Plain data holder grouping one hit's damage, headshot flag, target id and death flag.
/// </summary>
public class IndicatorHitData
{
    public int damage;
    public bool isHeadShot;
    public int idTarget;
    public bool isDead;
}
