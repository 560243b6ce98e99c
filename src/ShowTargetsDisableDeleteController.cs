/*
 * On disable, if the lobby manager exists, destroys all shown weapons when isWeapon is set,
 * otherwise all shown armor.
 */
using UnityEngine;

public class ShowTargetsDisableDeleteController : MonoBehaviour
{

    public bool isWeapon = false;

    #region
    void OnDisable()
    {
        if (LobbySceneManager.HasInstance)
        {            
            
            if (isWeapon == true)
            {
                LobbySceneManager.Instance.DestroyAllWeapons();
            }
            else
            {
                LobbySceneManager.Instance.DestroyAllArmor();
            }
        }
    }
    #endregion
}
