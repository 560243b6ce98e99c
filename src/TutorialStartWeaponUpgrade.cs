using UnityEngine;

/// <summary>
/// если 2 бой и танк 5 то при авторизации добяляется броня 5000 и стейт 5 потом при логине активируем стейт 4
/// перед первым боем первое улучшение брони уже много брони не надо так как сервер должен выдать за первый бой
/// надо перейти в третий стейт если после первого улучшения резко получим перевес
/// </summary>
public class TutorialStartWeaponUpgrade : TutorialStateBase
{

    public TutorialStartWeaponUpgrade(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");

        // Progress is saved before any UI change, so a restart resumes in this state.
        if (_needSave && GameEnvironment.Instance.Player.GetData().tutorialStep != Number)
        {
            Debug.Log(this +
                        " сохранить стейт на сервере StageType" + StageType +
                        "; Number = " + Number);
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }


        //надо переходить на меню улучшения
        entity.MainContext.Dialog_6_Show = false;
        entity.MainContext.Dialog_6a_Show = true;

        entity.PanelSubMenuScroll.SetActive(false);
        entity.PanelSplashScreen.SetActive(false);
        // Includes inactive children so the effect is switched off even while the buy panel is
        // hidden.
        entity.PanelButtonBuy.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(false);

        // Upgrade guidance runs only when no weapon upgrade exists; otherwise the tutorial moves
        // on to its end.
        if (entity.UpgradeWeaponCount() == 0)
        {
            // Restricts the upgrade container to tutorial items and stops the battle button
            // blinking during the upgrade.
            LobbySceneManager.Instance.WeaponContextController.ContainerUpgardes.SetTutorialActivOnly(true);
            LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(false);
            entity.UpgradeWeaponCheckState();
        }else
        {
            entity.SetState(ETutorialStageType.TutorialEndWeaponUpgrade);
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");
    }
}
