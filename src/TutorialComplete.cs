/*
 * Final tutorial state. Enter only saves this step's number, and only when saving is enabled and
 * the player's stored step differs; Exit does nothing.
 */
using UnityEngine;

public class TutorialComplete : TutorialStateBase {

    public TutorialComplete(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");

        if (_needSave && GameEnvironment.Instance.Player.GetData().tutorialStep != Number)
        {
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
    }
}
