/*
 * Change-position ability: on use it starts the shared timers, resets zoom, heals a percentage of
 * max HP and calls CheckStartInvisiblity with false.
 */
using UnityEngine;

public class AbilityChangePosition : Ability, IAbility
{
    private int _hpRegenPercent = 25;

    public AbilityChangePosition()
    {
    }

    public AbilityChangePosition(int unlockLevel, float cooldown, int fragsPrice, int ticketsPrice, float duration, int hpRegenPercent)
        : base(unlockLevel, fragsPrice, ticketsPrice, cooldown, duration)
    {
        _hpRegenPercent = hpRegenPercent;
    }

    public override AbilityType AbilityType => AbilityType.ChangePosition;

    public void Use(PlayerBattleModel playerBattleModel)
    {
        Use(playerBattleModel, _duration);

        playerBattleModel.ResetZoom();
        PlayersData playerData = playerBattleModel.PlayerData;
        if (playerData != null)
        {
            // The heal is a share of maxHp, clamped to [0, maxHp] and truncated by the int cast.
            // With maxHp 100, hp 90 and 25 percent, 90 + 25 = 115 becomes 100.
            playerData.hp = (int)Mathf.Clamp(playerData.hp + (playerData.maxHp * (_hpRegenPercent * 0.01f)), 0f, playerData.maxHp);
        }

        playerBattleModel.CheckStartInvisiblity(false);
    }

    public override void Refresh(PlayerBattleModel playerBattleModel)
    {
        base.Refresh(playerBattleModel);
    }
}
