/// <summary>
/// Daily win bonus states: LowRank 0, Show 1, Full 2.
/// </summary>
public enum DailyWinBonusState {
    LowRank,
    Show,
    Full
}
