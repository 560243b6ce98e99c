/// <summary>
/// Analytics currency kinds, numbered 0 to 3 in declared order.
/// </summary>
public enum AnalyticsCurrencyType {
    money,
    real,
    moneyBonus,
    realBonus
}
