/*
 * Base player model shared by IEnemyModel and IPlayerBattleModel. It is filled from PlayersData
 * and receives respawn, damage, hits and position changes, with matching events, plus events for
 * creation and for invisibility starting and ending. It exposes the player's id, name, spawn,
 * squad, avatars, health, weapon, level and skill rating.
 */
using System;

public interface IPrimitivePlayerModel : IDisposable
{
    event Action ActionRespawn;
    event Action<HitData> ActionDie;
    event Action<HitData> ActionHit;
    event Action<HitData> ActionDamage;
    event Action<PlayersData> ActionCreated;
    event Action<int, int> ActionStartChangePosition;
    event Action<IPrimitivePlayerModel, float> ActionStartInvisibility;
    event Action<IPrimitivePlayerModel> ActionFinishInvisibility;

    void SetPlayerData(PlayersData playerData);

    void Respawn(ReviveData reviveData);
    void Damage(HitData hitData);
    void Hit(HitData hitData);
    void ChangePosition(int oldSpawnId, int newSpawnId);

    bool IsDead();
    int GetId();
    string GetName();
    int GetSpawnId();
    string GetSquadId();
    string GetAvatarId();
    string GetSquadAvatarId();
    int GetInvisibilityTime();
    int GetHp();
    int GetMaxHp();
    string GetWeaponId();
    float GetHeadshotProtectionValue();
    int GetLevel();
    int GetSkillRating();
}
