/// <summary>
/// Battle window states; None is last, value 4, not 0.
/// </summary>
public enum BattleStateType {
    StatisticWindow,
    StatisticEndGameWindow,
    StatisticDeathWindow,
    InBattlePlayerWindow,
    None
}
