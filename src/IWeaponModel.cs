/*
 * In-battle weapon model: set from balance data or offline WeaponData, driven by StartShoot and
 * FinishShoot, with zoom control, timing values and events for shooting, reloading and zoom.
 */
using System;
using UnityEngine;

public interface IWeaponModel
{
    event Action ActionStartShoot;
    /// <summary>
    /// Carries a Vector3 and an int with each shot.
    /// </summary>
    event Action<Vector3, int> ActionShoot;
    event Action ActionFinishShoot;
    event Action ActionStartReload;
    event Action ActionFinishReload;
    event Action ActionOpenZoom;
    event Action<Vector2> ActionChangeZoom;
    event Action ActionCloseZoom;
    event Action ActionResetReloading;

    void SetWeapon(WeaponBalanceData weaponBalanceData);
    void SetOfflineWeapon(WeaponData weaponData);
    void StartShoot();
    void FinishShoot();
    bool IsZoomActive();
    float GetZoomActivationDuration();
    bool IsActiveZoomProcess();
    /// <summary>
    /// Takes a Vector2 delta; ActionChangeZoom also reports a Vector2.
    /// </summary>
    void ChangeZoomValue(Vector2 deltaMove);
    bool IsAfterShootZoomDelay();
    int GetBulletsCount();
    int GetZoomClicksCountWeb();
    WeaponType GetWeaponType();
    WeaponShootType GetShootType();
    float GetStartRecoilTimeout();
    float GetShootTimeout();
}
