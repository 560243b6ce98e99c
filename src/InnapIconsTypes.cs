/// <summary>
/// Three icon kinds, money, gold and tickets, numbered from zero.
/// </summary>
public enum InnapIconsTypes
{
    MONEY = 0,
    GOLD = 1,
    TICKETS = 2
}
