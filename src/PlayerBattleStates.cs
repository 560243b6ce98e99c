/*
 * Sets the per-state rules of the player battle state machine. Each state answers whether
 * shooting, zoom and abilities are allowed, and honours a requested transition by calling SetState
 * on the model. Idle and Zoom allow all three actions and accept every transition except to
 * themselves. Reload, ChangePosition and ThrowGrenade block everything and accept only Die, while
 * Die accepts nothing. A refused transition only logs a warning and leaves the state unchanged,
 * and the inherited Reset is the way back to Idle from any state.
 */
using UnityEngine;

public abstract class PlayerBattleBaseState
{
    protected PlayerBattleBaseState()
    {
        
    }

    /// <summary>
    /// Reset is unconditional, so it is how the model leaves Reload, ChangePosition, ThrowGrenade
    /// and Die, which all refuse Idle.
    /// </summary>
    public virtual void Reset(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Idle);
    }
}

/// <summary>
/// Active while the position-change ability runs. Only death interrupts it, and FinishAbility
/// resets it to Idle.
/// </summary>
public class PlayerChangePositionState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerChangePositionState()
    {

    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.ChangePosition;
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerChangePositionState. Warning: trying to set state: ChangePosition!");
    }

    /// <summary>
    /// Death is accepted even during the ability.
    /// </summary>
    public void Die(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Die);
    }

    public void Idle(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerChangePositionState. Warning: trying to set state: Idle!");
    }

    public void Reload(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerChangePositionState. Warning: trying to set state: Reload!");
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerChangePositionState. Warning: trying to set state: ThrowGrenade!");
    }

    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerChangePositionState. Warning: trying to set state: Zoom!");
    }

    /// <summary>
    /// While the position changes, no ability, shot or zoom is allowed.
    /// </summary>
    public bool IsCanUseAbility()
    {
        return false;
    }

    public bool IsShootAvailable()
    {
        return false;
    }

    public bool IsZoomAvailable()
    {
        return false;
    }
}

/// <summary>
/// Stays until the model calls Reset on respawn or new player data. Every transition, Die included,
/// is refused.
/// </summary>
public class PlayerDieState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerDieState()
    {
        
    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.Die;
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: ChangePosition!");
    }

    /// <summary>
    /// A second death while already dead logs a warning instead of re-entering the state.
    /// </summary>
    public void Die(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: Die!");
    }

    public void Idle(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: Idle!");
    }

    public void Reload(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: Reload!");
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: ThrowGrenade!");
    }

    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerDieState. Warning: trying to set state: Zoom!");
    }

    public bool IsCanUseAbility()
    {
        return false;
    }

    public bool IsShootAvailable()
    {
        return false;
    }

    public bool IsZoomAvailable()
    {
        return false;
    }
}

/// <summary>
/// The free state: all actions are allowed, and every transition except to Idle itself is accepted.
/// </summary>
public class PlayerIdleState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerIdleState()
    {
        
    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.Idle;
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.ChangePosition);
    }

    public void Die(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Die);
    }

    public void Reload(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Reload);
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.ThrowGrenade);
    }

    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Zoom);
    }

    /// <summary>
    /// Idle to Idle is refused with a warning. Reset is the call that sets Idle unconditionally.
    /// </summary>
    public void Idle(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerIdleState. Warning: trying to set state: Idle!");
    }

    public bool IsCanUseAbility()
    {
        return true;
    }

    public bool IsShootAvailable()
    {
        return true;
    }

    public bool IsZoomAvailable()
    {
        return true;
    }
}

/// <summary>
/// Entered when a shot empties the weapon. It is left only by dying, or by Reset once the weapon
/// reports the reload finished.
/// </summary>
public class PlayerReloadState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerReloadState()
    {
        
    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.Reload;
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerReloadState. Warning: trying to set state: ChangePosition!");
    }

    public void Die(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Die);
    }

    public void Idle(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerReloadState. Warning: trying to set state: Idle!");
    }

    public void Reload(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerReloadState. Warning: trying to set state: Reload!");
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerReloadState. Warning: trying to set state: ThrowGrenade!");
    }

    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerReloadState. Warning: trying to set state: Zoom!");
    }

    /// <summary>
    /// Reload blocks abilities, shots and zoom until it ends.
    /// </summary>
    public bool IsCanUseAbility()
    {
        return false;
    }

    public bool IsShootAvailable()
    {
        return false;
    }

    public bool IsZoomAvailable()
    {
        return false;
    }
}

/// <summary>
/// Active while the grenade throw runs. Like ChangePosition, it blocks actions and accepts only Die
/// until FinishAbility resets it.
/// </summary>
public class PlayerThrowFlashGrenadeState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerThrowFlashGrenadeState()
    {
        
    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.ThrowGrenade;
    }

    public void Die(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Die);
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerThrowFlashGrenadeState. Warning: trying to set state: ChangePosition!");
    }

    public void Idle(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerThrowFlashGrenadeState. Warning: trying to set state: Idle!");
    }

    public void Reload(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerThrowFlashGrenadeState. Warning: trying to set state: Reload!");
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerThrowFlashGrenadeState. Warning: trying to set state: ThrowGrenade!");
    }

    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerThrowFlashGrenadeState. Warning: trying to set state: Zoom!");
    }

    public bool IsCanUseAbility()
    {
        return false;
    }

    public bool IsShootAvailable()
    {
        return false;
    }

    public bool IsZoomAvailable()
    {
        return false;
    }
}

/// <summary>
/// Allows the same actions as Idle. Idle is the normal way out, used when the weapon closes zoom.
/// </summary>
public class PlayerZoomState : PlayerBattleBaseState, IPlayerBattleState
{
    public PlayerZoomState()
    {
        
    }

    public PlayerBattleState GetStateType()
    {
        return PlayerBattleState.Zoom;
    }

    public void ChangePosition(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.ChangePosition);
    }

    public void Die(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Die);
    }

    public void Idle(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Idle);
    }

    /// <summary>
    /// A shot that empties the weapon while zoomed moves straight to Reload.
    /// </summary>
    public void Reload(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.Reload);
    }

    public void ThrowGrenade(PlayerBattleModel playerBattleModel)
    {
        playerBattleModel.SetState(PlayerBattleState.ThrowGrenade);
    }

    /// <summary>
    /// Opening zoom while already zoomed is refused with a warning.
    /// </summary>
    public void Zoom(PlayerBattleModel playerBattleModel)
    {
        Debug.LogWarning("PlayerZoomState. Warning: trying to set state: Zoom!");
    }

    public bool IsCanUseAbility()
    {
        return true;
    }

    public bool IsShootAvailable()
    {
        return true;
    }

    public bool IsZoomAvailable()
    {
        return true;
    }
}
