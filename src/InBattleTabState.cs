/// <summary>
/// Lobby battle tabs; BATTLES_TAB and CLAN_TAB are aliases equal to DeathMatch and Squad.
/// </summary>
public enum InBattleTabState
{
    DeathMatch = 0,
    Squad = 1,
    Join = 2,
    PreStart = 3,
    Ranked = 4,
    BATTLES_TAB = DeathMatch,
    CLAN_TAB = Squad
}
