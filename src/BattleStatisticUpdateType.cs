/// <summary>
/// Statistic update kinds, from INIT 0 through GAME_OVER 3.
/// </summary>
public enum BattleStatisticUpdateType {
    INIT,
    UPDATE,
    HIT,
    GAME_OVER,
}
