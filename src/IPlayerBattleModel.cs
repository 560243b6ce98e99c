/*
 * Local player's battle model, built on the shared player model. It adds a weapon model, shooting
 * and zoom with availability checks, a state type, a killer id and kill streak, and abilities with
 * frag and ticket prices, unlock state, duration and cooldown. Events report the first death,
 * ability use and cooldowns, resource changes, grenades and night vision.
 */
using System;
using UnityEngine;

public interface IPlayerBattleModel : IPrimitivePlayerModel, IDisposable
{
    event Action ActionFirstDie;
    event Action<AbilityType, AbilityResourceType> ActionUseAbility;
    event Action<AbilityType> ActionFinishAbility;
    event Action<AbilityType, float> ActionStartAbilityCooldown;
    event Action<AbilityType> ActionFinishAbilityCooldown;
    event Action<int, int> ActionUpdateResources;
    event Action<bool> ActionStartThrowGrenade;
    event Action<float> ActionStartNightVision;

    IWeaponModel WeaponModel { get; }

    /// <summary>
    /// Takes a UnityEngine direction, spawn and type ids and an isTutorial flag; callers check
    /// IsShootAvailable separately.
    /// </summary>
    void Shoot(Vector3 bulletDirection, int idSpawn, int idType, bool isTutorial);
    void ActivateZoom();
    bool IsShootAvailable();
    bool IsZoomAvailable();
    PlayerBattleState GetCurrentStateType();
    /// <summary>
    /// Nullable, so it can report that there is no killer id.
    /// </summary>
    int? GetKillerId();
    int GetKillRow();
    int GetAbilityFragsPrice(AbilityType abilityType);
    int GetAbilityTicketsPrice(AbilityType abilityType);
    bool IsAbilityUnlocked(AbilityType abilityType);
    float GetAbilityDuration(AbilityType abilityType);
    float GetThrowGrenadeEffectDuration();
    void SendUseAbility(AbilityType abilityType);
    void ThrowGrenade(bool isMyGrenade);
    void EnableNightVision();
    bool IsPlayerDataReady();
}
