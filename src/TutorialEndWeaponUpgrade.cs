/*
 * Tutorial state that closes the weapon-upgrade step and hands over to TutorialComplete. Enter
 * first saves the step number if needed. It then hides dialogs 6, 6a, 6b and 7, shows the weapon
 * tutorial button view, turns off the damage arrows and makes the in-battle button blink. Finally
 * it reactivates the lobby together with its top panel and submenu and switches state straight
 * away.
 */
using UnityEngine;

/// <summary>
/// действие в стейте TutorialStartWeaponUpgrade прошло успешно
/// </summary>
public class TutorialEndWeaponUpgrade : TutorialStateBase
{
    public TutorialEndWeaponUpgrade(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");
        if (_needSave && GameEnvironment.Instance.Player.GetData().tutorialStep != Number)
        {
            Debug.Log(this +
                        " сохранить стейт на сервере StageType" + StageType +
                        "; Number = " + Number);
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }

        entity.MainContext.Dialog_6_Show = false;
        entity.MainContext.Dialog_6a_Show = false;
        entity.MainContext.Dialog_6b_Show = false;
        entity.MainContext.Dialog_7_Show = false;

        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = true;
        LobbySceneManager.Instance.WeaponContextController.ContainerUpgardes.SetActiveDamageAttentionArrows(false);
        LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(true);

        entity.ActivateAllLobby();

        entity.PanelTop.SetActive(true);
        entity.PanelSubMenuScroll.SetActive(true);

        // The state switch comes last, so every change above is already in place before the state
        // changes.
        entity.SetState(ETutorialStageType.TutorialComplete);
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");
    }
}
