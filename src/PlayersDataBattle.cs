/*
 * Plain component fields for one player's battle data; PlayerPrefabController writes id, name, hp
 * and maxHp from the player-created event, and name hides the object name.
 */
using UnityEngine;

public class PlayersDataBattle : MonoBehaviour
{
    public string armoryCam;
    public int hp;
    public string vip;
    public int exp;
    public new string name;
    public int weaponLvl;
    public int id;
    public int armoryLvl;
    public string weaponId;
    public string armoryId;
    public string weaponCam;
    public int maxHp;
    public int spawn;
    public string avatarId;
    public string squadEmblemId;

    public bool isVip;
}
