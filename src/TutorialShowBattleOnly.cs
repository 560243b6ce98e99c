using UnityEngine;

/// <summary>
/// желательно моргание кнопки воин, в подсказке будет, что это панель воин и там выбрать танк и начать сражаться
///  showBattleFirsTimeView(); если бы сразу была кнопка сражаться
/// 4 Дисплей обучение кнопки воин
/// показать кнопку воин в стартовом состоянии и моргать
/// 
/// этот вызов если выбрать из камуфляжа, это переход
/// тоже только вызов настроек
/// tutorial7Display();
/// 
/// после включения игры или выбора настроек только вызов настроек.
/// showStartBattleWindow();
/// </summary>
public class TutorialShowBattleOnly : TutorialStateBase
{
    public TutorialShowBattleOnly(int number, ETutorialStageType sType,bool needSave) : base(number, sType,needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Enter");
        // Only the in-battle button stays usable, and it blinks.
        LobbySceneManager.Instance.DownPanelController.DisableButton(DownPanelButtonType.WEAPON);
        LobbySceneManager.Instance.DownPanelController.EnableButton(DownPanelButtonType.IN_BATTLE);
        LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(true);

        //update 1.2.0
        LobbySceneManager.Instance.FingerGestue.gameObject.SetActive(true);

        // The dialog 4 hint is shown only before the first battle.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 0)
        {
            // Waits 0.5 s, and the flag is checked inside the callback, so a battle chosen in that
            // time suppresses the hint.
            entity.Delay(0.5f,()=>{

                if (!entity.IsSelectBattle)
                {
                    entity.MainContext.Dialog_4_Show = true;
                };
            }
            );
        }

        if (_needSave && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().tutorialStep != Number)
        {
            Debug.Log(this +
                        " сохранить стейт на сервере StageType" + StageType +
                        "; Number = " + Number);
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }



    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");
    }
}
