/*
 * Raises the lobby manager's hover enter and exit events with this object's upgrade type when the
 * mouse moves over and off it.
 */
using UnityEngine;

public class UpgradesHoverController : MonoBehaviour
{
    
    public UpgradeTypes type;


    void OnMouseEnter()
    {
        LobbySceneManager.Instance.OnUpgradeHoverEnterEvent.Invoke(type);
    }
    void OnMouseExit()
    {
        LobbySceneManager.Instance.OnUpgradeHoverExitEvent.Invoke(type);
    }

}
