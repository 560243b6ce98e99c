/*
 * Equipment weapon contract: the active weapon, its camouflage, paint, model name and balance
 * data, balance lookups by weapon id, upgrade count, the next locked weapon, and min and max stat
 * values by weapon type.
 */
using System;

public interface IWeapon : IDisposable
{
    CustomPlayerDataWeapon GetActiveWeapon();
    WeaponCamouflagesBalanceData GetActiveWeaponCamouflage();
    WeaponBalanceData GetActiveWeaponStaticData();
    string GetNameModel3DActiveWeapon();
    WeaponBalanceData GetWeaponNotActiveBalance(string weaponID);
    string GetActiveWeaponPaint();
    WeaponBalanceData GetActiveWeaponBalance();
    WeaponBalanceData GetWeaponBalance(string weaponID);
    void CheckCamWeapon();
    WeaponValues GetMaxValuesWeaponSniper();
    WeaponValues GetMaxValuesWeaponRifle();
    WeaponValues GetMinValuesWeaponSniper();
    WeaponValues GetMinValuesWeaponRifle();
    /// <summary>
    /// The Add calls take a weapon type string, while the value getters are fixed to sniper and
    /// rifle.
    /// </summary>
    void AddMaxValueWeapon(string typeWeapon);
    void AddMinValueWeapon(string typeWeapon);
    int GetUpgradesCount();
    WeaponBalanceData GetNextLockedWeapon();
}
