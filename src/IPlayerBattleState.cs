/// <summary>
/// State-pattern contract for the local player's battle states: each transition receives the
/// concrete PlayerBattleModel it acts on, and each state reports its PlayerBattleState and whether
/// abilities, shooting and zoom are allowed.
/// </summary>
public interface IPlayerBattleState
{
    void Reset(PlayerBattleModel playerBattleModel);
    void Idle(PlayerBattleModel playerBattleModel);
    void Reload(PlayerBattleModel playerBattleModel);
    void Zoom(PlayerBattleModel playerBattleModel);
    void ChangePosition(PlayerBattleModel playerBattleModel);
    void ThrowGrenade(PlayerBattleModel playerBattleModel);
    void Die(PlayerBattleModel playerBattleModel);
    PlayerBattleState GetStateType();
    bool IsCanUseAbility();
    bool IsShootAvailable();
    bool IsZoomAvailable();
}
