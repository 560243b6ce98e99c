/// <summary>
/// Battle types 0 to 3; commandmatch aliases squadmatch, both value 1.
/// </summary>
public enum BattleType {
    deathmatch,
    squadmatch,
    territory,
    ratingmatch,
    commandmatch = squadmatch
}
