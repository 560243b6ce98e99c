/*
 * Runs each ability as two DOTween delayed calls, one for the active period and one for the
 * cooldown, each calling back into PlayerBattleModel when its delay ends. Use starts both, and
 * Refresh cuts short whichever is still playing and reports it finished at once. The tweens are
 * built on first use, kept alive after they complete, and restarted on later uses. Both carry this
 * object as their id, so Kill removes them together, and their OnKill handlers null the fields so
 * the next Use rebuilds them.
 */
using DG.Tweening;

public abstract class Ability
{
    private Tween _abilityTween;

    protected Tween _cooldownTween;

    protected int _fragsPrice = 3;

    protected int _ticketsPrice = 1;

    protected int _unlockLevel = 1;

    protected float _cooldown = 5f;

    protected float _duration = 2f;
    
    public abstract AbilityType AbilityType { get; }

    public Ability()
    {
    }

    public Ability(int unlockLevel, int fragsPrice, int ticketsPrice, float cooldown, float duration)
    {
        _unlockLevel = unlockLevel;
        _fragsPrice = fragsPrice;
        _ticketsPrice = ticketsPrice;
        _cooldown = cooldown;
        _duration = duration;
    }

    /// <summary>
    /// The active timer starts before the cooldown. The duration argument, not _duration, sets how
    /// long the ability stays active, and it counts only when the tween is first built.
    /// </summary>
    public void Use(PlayerBattleModel playerBattleModel, float duration)
    {
        StartAbility(playerBattleModel, duration);
        StartCooldown(playerBattleModel);
    }

    public virtual void Refresh(PlayerBattleModel playerBattleModel)
    {
        ResetAbility(playerBattleModel);
        ResetCooldown(playerBattleModel);
    }

    public void Kill()
    {
        DOTween.Kill(this);
    }

    public bool IsActive()
    {
        return _abilityTween != null && _abilityTween.IsPlaying();
    }

    public bool IsCooldown()
    {
        return _cooldownTween != null && _cooldownTween.IsPlaying();
    }

    public int GetUnlockLevel()
    {
        return _unlockLevel;
    }

    public int GetFragsPrice()
    {
        return _fragsPrice;
    }

    public int GetTicketsPrice()
    {
        return _ticketsPrice;
    }

    public float GetDuration()
    {
        return _duration;
    }

    private void StartAbility(PlayerBattleModel playerBattleModel, float duration)
    {
        if (_abilityTween == null)
        {
            // Auto-kill is off so the finished tween stays reusable. Restart replays it with the
            // delay it was built with, so a different duration on a later Use has no effect until
            // Kill forces a rebuild.
            _abilityTween = DOVirtual.DelayedCall(duration, delegate
            {
                playerBattleModel.FinishAbility(AbilityType);
            }).OnKill(delegate
            {
                _abilityTween = null;
            }).SetAutoKill(autoKillOnCompletion: false)
                .SetId(this)
                .Play();
        }
        else
        {
            _abilityTween.Restart();
        }
    }

    private void StartCooldown(PlayerBattleModel playerBattleModel)
    {
        if (_cooldownTween == null)
        {
            _cooldownTween = DOVirtual.DelayedCall(_cooldown, delegate
            {
                playerBattleModel.FinishAbilityCooldown(AbilityType);
            }).OnKill(delegate
            {
                _cooldownTween = null;
            }).SetAutoKill(autoKillOnCompletion: false)
                .SetId(this)
                .Play();
        }
        else
        {
            _cooldownTween.Restart();
        }

        // The model is told about the cooldown on every call, both when the tween is built and
        // when it is restarted.
        playerBattleModel.StartAbilityCooldown(AbilityType, _cooldown);
    }

    private void ResetAbility(PlayerBattleModel playerBattleModel)
    {
        if (_abilityTween != null && _abilityTween.IsPlaying())
        {
            // Rewind returns the tween to its start without running the completion callback, so
            // the finish is reported here instead.
            _abilityTween.Rewind();
            playerBattleModel.FinishAbility(AbilityType);
        }
    }

    private void ResetCooldown(PlayerBattleModel playerBattleModel)
    {
        if (_cooldownTween != null && _cooldownTween.IsPlaying())
        {
            _cooldownTween.Rewind();
            playerBattleModel.FinishAbilityCooldown(AbilityType);
        }
    }
}
