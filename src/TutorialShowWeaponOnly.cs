/*
 * Opening tutorial state for the lobby. It locks the lobby, shows the splash screen and the first
 * dialog, hides the top panel and leaves only the weapon button enabled and blinking. It also
 * sends a Tutorial_v4 analytics event, then saves this step's number if saving is enabled and the
 * stored step differs.
 */
using UnityEngine;

/// <summary>
/// 2 Дисплее надо показать что по орудию можно тыкать
/// чекнуть дюбое орудие если уже мы тут после авторизации, то не стоит показывать
/// </summary>
public class TutorialShowWeaponOnly : TutorialStateBase
{

    public TutorialShowWeaponOnly(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");

        entity.DeactivateAllLobby();

        entity.PanelSplashScreen.SetActive(true);
        entity.PanelTop.SetActive(false);




        entity.MainContext.Dialog_1_Show = true;
        LobbySceneManager.Instance.DownPanelController.EnableButton(DownPanelButtonType.WEAPON);
        LobbySceneManager.Instance.DownPanelController.ActivateBlinkWeaponButton();

        // The parameter dictionary holds one key with a null value, and IsHasEventValue is false,
        // so no event value is attached.
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new System.Collections.Generic.Dictionary<string, object>() { { "11_0LobbyFirstShow",null } }
        });

        if (_needSave && GameEnvironment.Instance.Player.GetData().tutorialStep != Number)
        {
            Debug.Log(this + "сохранить стейт на сервере " + Number);
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");
    }
}
