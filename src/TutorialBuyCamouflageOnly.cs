/*
 * Tutorial state that opens the weapon window, locks the rest of the lobby and leaves only the
 * camouflage panel and its buy button highlighted. Enter replaces dialog 3 with dialog 14, hides
 * the general buy button and the finger gesture, disables the weapon button in the down panel and
 * hides the upgrades. It then saves this step's number when the state is marked for saving and the
 * player's stored step differs. Exit switches the lobby to the in-battle window.
 */
using UnityEngine;

/// <summary>
/// 1)Панели деактивированы
/// 2)Видны Боковые панели
/// 3)Только купить камуфляж
/// Переходить по назначенному условию если камуфляж выбран
/// </summary>
public class TutorialBuyCamouflageOnly : TutorialStateBase
{
    public TutorialBuyCamouflageOnly(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");

        entity.MainContext.Dialog_3_Show = false;
        entity.MainContext.Dialog_14_Show = true;


        LobbySceneManager.Instance.MainContext.OnWeaponWindowClick();
        entity.DeactivateAllLobby();

        entity.PanelButtonBuy.SetActive(false);

        //update 1.2.0
        LobbySceneManager.Instance.FingerGestue.gameObject.SetActive(false);

        entity.PanelCamouflage.gameObject.SetActive(true);
        entity.PanelCamouflage.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);

        entity.PanelButtonBuyCam.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);

        LobbySceneManager.Instance.DownPanelController.DisableButton(DownPanelButtonType.WEAPON);

        LobbySceneManager.Instance.WeaponContextController.ContainerUpgardes.SetTutorialHideUpgrades();

        // The comparison skips the save when the stored step already equals Number, so entering
        // this state again does not save a second time.
        if (_needSave && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().tutorialStep != Number)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.SaveTutorial(Number);
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");

        LobbySceneManager.Instance.MainContext.OnInBattleWindowClick(); //меняет вкладки по такому принципу, навигация должна работать

    }
}
