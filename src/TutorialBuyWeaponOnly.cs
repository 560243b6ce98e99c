using UnityEngine;

/// <summary>
/// После обучения панели типа все закрыто кроме непосредственно покупка танка!!!!!
/// 3 Дисплей
/// деактивируем подменю, отображаем боковые панели
/// случай перезахода
///  если покупали стролец и перезашли
/// TutorialBuyPanelCamoTileView
/// </summary>
public class TutorialBuyWeaponOnly : TutorialStateBase
{

    public TutorialBuyWeaponOnly(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");
        // Closes the upgrades panel in case it was left open when the player
        // re-entered.
        LobbySceneManager.Instance.WeaponContextController.SetActiveUpgradesPanel(false);//если был открыт

        //update 1.2.1
        LobbySceneManager.Instance.FingerGestue.gameObject.SetActive(false);


        entity.MainContext.Dialog_1_Show = false;
        entity.MainContext.Dialog_2_Show = false;
        entity.MainContext.Dialog_3_Show = true;



        entity.PanelSplashScreen.SetActive(false);

        entity.PanelInfoGun.SetActive(false);
        entity.PanelSubMenuScroll.SetActive(false);

        entity.PanelButtonBuy.gameObject.SetActive(true);
        // Searches inactive children too, so the highlight is set even while the effect object is
        // disabled.
        entity.PanelButtonBuy.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);

        entity.PanelTabLineModel.SetActive(false);

        // Saved last, after the buy-only layout is in place.
        if (_needSave && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().tutorialStep != Number)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.SaveTutorial(Number);
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");

    }
}
