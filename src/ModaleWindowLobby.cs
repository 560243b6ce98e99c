/*
 * Closes the window it sits on by passing its transform to MessageBoxLobby.
 */
using UnityEngine;
using UnityEngine.UI;


public class ModaleWindowLobby : MonoBehaviour {
    public void Close()
    {
        MessageBoxLobby.Instance.Close(this.transform);
    }
}
