/*
 * Holds a weapon type, None by default, and its scene object.
 */
using UnityEngine;

public class LoadedWeapon
{
    public WeaponType WeaponType = WeaponType.None;
    public GameObject WeaponGameObject;
}
