/// <summary>
/// Ability contract: Use or Refresh against a PlayerBattleModel, plus queries for state, prices,
/// unlock level and duration.
/// </summary>
public interface IAbility {
    AbilityType AbilityType { get; }
    void Use(PlayerBattleModel playerBattleModel);
    void Refresh(PlayerBattleModel playerBattleModel);
    void Kill();
    bool IsActive();
    bool IsCooldown();
    int GetUnlockLevel();
    int GetTicketsPrice();
    int GetFragsPrice();
    float GetDuration();
}
