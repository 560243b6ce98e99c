/*
 * Holds one weapon characteristic's id, icon, type and name, its current value with minimum and
 * maximum bounds, and its UpgradeTypes.
 */
using UnityEngine;

public class CharactersWeapon
{

    public int idCharacter;
    public Sprite iconCharacter;
    public string typeCharacter;
    public string nameCharacter;
    public float valueCharacter;
    public float maxValueCharacter;
    public float minValueCharacter;
    public UpgradeTypes type;
}
