/*
 * Each time it is enabled, passes armorId to LobbySceneManager as the ready armor.
 */
using UnityEngine;

public class InfoArmorPrefab : MonoBehaviour {

    public string armorId;

    void OnEnable()
    {
        LobbySceneManager.Instance.SetReadyArmor(armorId);
    }
}
