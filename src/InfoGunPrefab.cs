/*
 * Each time it is enabled, passes weaponId to LobbySceneManager as the ready weapon.
 */
using UnityEngine;

public class InfoGunPrefab : MonoBehaviour {

    public string weaponId;

    void OnEnable()
    {
        LobbySceneManager.Instance.SetReadyWeapon(weaponId);
    }
}
