/// <summary>
/// Two bullet kinds; Bullet is 0, the default.
/// </summary>
public enum BulletType
{
    Bullet,
    BulletTracer
}
