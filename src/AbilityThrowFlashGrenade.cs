/// <summary>
/// Grenade ability whose Use keeps the ability active for the fixed SECONDS_THROW_GRENADE rather
/// than _duration, then resets zoom. _effectDuration is a separate value exposed only through
/// GetEffectDuration, and _duration is read only through GetDuration.
/// </summary>
public class AbilityThrowFlashGrenade : Ability, IAbility
{
    public const float SECONDS_THROW_GRENADE = 1f;

    private float _effectDuration = 5f;

    public AbilityThrowFlashGrenade()
    {
    }

    public AbilityThrowFlashGrenade(int unlockLevel, int fragsPrice, int ticketsPrice, float cooldown, float duration, float effectDuration)
        : base(unlockLevel, fragsPrice, ticketsPrice, cooldown, duration)
    {
        _effectDuration = effectDuration;
    }

    public override AbilityType AbilityType => AbilityType.ThrowGrenade;

    public void Use(PlayerBattleModel playerBattleModel)
    {
        Use(playerBattleModel, SECONDS_THROW_GRENADE);

        playerBattleModel.ResetZoom();
    }

    public override void Refresh(PlayerBattleModel playerBattleModel)
    {
        base.Refresh(playerBattleModel);
    }

    public float GetEffectDuration()
    {
        return _effectDuration;
    }
}
