/// <summary>
/// Ability kinds that IAbility.AbilityType reports; ThrowGrenade is 0.
/// </summary>
public enum AbilityType {
    
    ThrowGrenade,
    NightVision,
    ChangePosition
}
