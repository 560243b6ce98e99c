/*
 * Button handler that asks the network provider to create a battle room named "test", or only logs
 * a message when no NetController instance exists.
 */
using UnityEngine;

public class TestStartBattle : MonoBehaviour {

	public void Button_StartBattle()
    {
        Debug.Log("Button_StartBattle pressed");

        if (NetController.Instance != null)
        {
            GameEnvironment.Instance.NetProvider.CreateBattleRoom("test");
        }
        else
        {
            Debug.Log("Start scene not load");
        }
    }
}
