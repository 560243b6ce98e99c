/*
 * Caches the VIP lobby context when activated and returns to the previous lobby state on close.
 */
using UnityEngine;

public class VipContextController : MonoBehaviour
{
    VipContextLobby _context;

    public void ActivateVipContextController()
    {
        _context = LobbySceneManager.Instance.MainContext.VipContextLobby;
    }

    public void ClickCloseWindow()
    {
        LobbySceneManager.Instance.MainContext.GoToLastState();
    }
}
