/// <summary>
/// Battle result resource kinds, numbered 0 to 3 in order.
/// </summary>
public enum BattleResultResourceType
{
    Money,
    RankPoints,
    Energy,
    Gold,
}
