/*
 * Disposable armory contract exposing the active armor's player data, camouflage, balance data and
 * paint, along with minimum and maximum armory values and the next locked armory.
 */
using System;

public interface IArmory : IDisposable {
    
    CustomPlayerDataArmor GetActiveArmory();
    ArmoryCamouflagesBalanceData GetActiveArmoryCamouflage();
    ArmoryBalanceData GetActiveArmoryStaticData();
    ArmoryBalanceData GetArmoryBalance(string idArmor);
    ArmoryBalanceData GetActiveArmoryBalance();
    string GetActiveArmoryPaint();
    void CheckCamArmor();
    ArmoryValues GetMaxValuesArmory();
    ArmoryValues GetMinValuesArmory();
    void AddMaxValueWeapon();
    void AddMinValueWeapon();
    ArmoryBalanceData GetNextLockedArmory();
    bool IsHasArmory();
}
