/*
 * Handles taps on battle-map tabs in the lobby's in-battle window. OnTap ignores taps while a
 * modal window is open. It also ignores taps on objects whose ContextHolder does not hold an
 * ItemTabBattleMapData. Otherwise it keeps that data, and SelectTabRoomMenu compares its Id with
 * the tab currently selected for the active mode. It then asks the InBattleContextController to
 * switch, up for a larger Id and down for a smaller one.
 */
using UnityEngine;

public class TapTabMenuRoomBattle : MonoBehaviour
{
    private ItemTabBattleMapData context;
    private LobbySceneManager lobbySceneManager;

    private void Start()
    {
        // If no lobby manager exists at Start, lobbySceneManager stays null and taps never select
        // a tab.
        if (LobbySceneManager.HasInstance)
        {
            lobbySceneManager = LobbySceneManager.Instance;
        }
    }

    private void OnTap(TapGesture gesture)
    {
        if (ModaleWindowsController.Instance.IsActiveModaleWindow) return;
        
        // The object's ContextType must be exactly ItemTabBattleMapData before its Context is
        // cast.
        if (gesture.Selection && gesture.Selection.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>() != null
                              && gesture.Selection.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>().ContextType == typeof(ItemTabBattleMapData))
        {
            context = (ItemTabBattleMapData)gesture.Selection.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>().Context;
            if (LobbySceneManager.HasInstanceMainContext && lobbySceneManager)
            {
                SelectTabRoomMenu();
            }
        }
    }

    private void SelectTabRoomMenu()
    {
        InBattleContextController inbattleController = lobbySceneManager.InBattleContextController;
        InBattleContextLobby inBattleContext = lobbySceneManager.MainContext.InBattleContextLobby;

        // A locked window ignores tab taps.
        if (inBattleContext.IsWindowLocked)
            return;
        int id = 0;
        // Join mode compares with the joined-room tab and every other mode with the death-room
        // tab; with no current tab, the Id is compared with 0.
        if (inbattleController.CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH ?
            inbattleController.CurrentTabRoomJoin != null : inbattleController.CurrentTabRoomDeath != null)
        {
            id = inbattleController.CurrentModeWindow == TypeWindowInBattle.JOIN_MATCH
                ? inbattleController.CurrentTabRoomJoin.Id
                : inbattleController.CurrentTabRoomDeath.Id;
        }
        
        // For example, with current Id 2, tapping Id 4 switches Up, Id 1 switches Down, and Id 2
        // returns without logging.
        if (context.Id > id)
            inbattleController.SelectTabRoomMenu(context.Id, FingerGestures.SwipeDirection.Up);
        else if (context.Id < id )
            inbattleController.SelectTabRoomMenu(context.Id, FingerGestures.SwipeDirection.Down);
        else if(context.Id == id)
            return;
        Debug.Log("Map button choose = "+context.Label);

    }
}
