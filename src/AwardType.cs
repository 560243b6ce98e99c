/// <summary>
/// Award kinds are numbered 0 to 4.
/// </summary>
public enum AwardType    {
    moneyBonus = 0,
    realBonus = 1,
    ticketsBonus = 2,
    energyBonus = 3,
    pointsBonus = 4
}

/// <summary>
/// Award value kinds are numbered 0 to 2.
/// </summary>
public enum AwardValueType    {
    gold = 0,
    money = 1,
    tickets = 2
}
