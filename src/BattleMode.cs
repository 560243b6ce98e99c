/// <summary>
/// Battle modes 0 to 3; DeathMatch aliases DEATH_MATCH, sharing value 0.
/// </summary>
public enum BattleMode{
    DEATH_MATCH,
    SQUAD_MATCH,
    TERRITORY,
    RATING_DEATH_MATCH,
    DeathMatch = DEATH_MATCH
}
