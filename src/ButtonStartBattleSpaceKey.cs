using UnityEngine;
using UnityEngine.UI;

public class ButtonStartBattleSpaceKey : MonoBehaviour
{    
    private void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so Close runs once per
        // press.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Close();
        }
    }

    private void Close()
    {
        MouseLock.MouseLocked = true;
        
        // Both managers are checked, so either the tutorial or the battle scene starts, whichever
        // exists.
        if (TutorialSceneManager.Instance)
        {
            TutorialSceneManager.Instance.Button_StartBattle();
        }

        if (BattleSceneManager.Instance)
        {
            BattleSceneManager.Instance.Button_StartBattle();
        }
    }
}
