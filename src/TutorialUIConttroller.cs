/*
 * Forwards UI button presses to the TutorialSceneManager singleton, one public handler per button,
 * each making a single call.
 */
using UnityEngine;

public class TutorialUIConttroller : MonoBehaviour
{
    public void ButtonDialog_1_Close()
    {
        TutorialSceneManager.Instance.Dailog_1_Close();
    }
    public void ButtonDialog_4_Close()
    {
        TutorialSceneManager.Instance.Dailog_4_Close();
    }
    public void ButtonDialog_5_Close()
    {
        TutorialSceneManager.Instance.Dailog_5_Close();
    }
    public void ButtonDialog_7_Close()
    {
        TutorialSceneManager.Instance.Dailog_7_Close();
    }
    /// <summary>
    /// Closing dialog 11 calls Button_Final, the same manager method the final button uses, not a
    /// dialog-close method.
    /// </summary>
    public void ButtonDialog_11_Close()
    {
        TutorialSceneManager.Instance.Button_Final();
    }
    public void Button_Final()
    {
        TutorialSceneManager.Instance.Button_Final();
    }
    public void Button_StartBattle()
    {
        TutorialSceneManager.Instance.Button_StartBattle();
    }

}
