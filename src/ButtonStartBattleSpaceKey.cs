using UnityEngine;
using UnityEngine.UI;

public class ButtonStartBattleSpaceKey : MonoBehaviour
{    
    private void Update()
    {
        // GetKey is true each frame the key is held, so Close runs again on every frame of the
        // press.
        if (Input.GetKey(KeyCode.Space))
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
