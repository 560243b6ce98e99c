/// <summary>
/// Night-vision ability that adds nothing to the base behaviour: Use runs the base timers for its
/// configured _duration, and Refresh only forwards to the base reset.
/// </summary>
public class AbilityNightVision : Ability, IAbility
{
    public AbilityNightVision()
    {
    }

    public AbilityNightVision(int unlockLevel, int fragsPrice, int ticketsPrice, float cooldown, float duration)
        : base(unlockLevel, fragsPrice, ticketsPrice, cooldown, duration)
    {
    }

    public override AbilityType AbilityType => AbilityType.NightVision;

    public void Use(PlayerBattleModel playerBattleModel)
    {
        Use(playerBattleModel, _duration);
    }

    public override void Refresh(PlayerBattleModel playerBattleModel)
    {
        base.Refresh(playerBattleModel);
    }
}
