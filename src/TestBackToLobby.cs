/*
 * Button handler that logs the press and then loads the scene named "Lobby".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestBackToLobby : MonoBehaviour {

	public void Button_BackToLobby()
    {
        Debug.Log("Button_BackToLobby pressed");

        SceneManager.LoadScene("Lobby");
    }
}
