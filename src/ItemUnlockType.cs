/// <summary>
/// Kinds of unlockable item, with None as the zero default.
/// </summary>
public enum ItemUnlockType
{
    None = 0,
    Weapon = 1,
    Equipment = 2,
    WeaponCamouflage = 3,
    EquipmentCamouflage = 4,
    Warehouse_Content = 5
}
