using UnityEngine;

/// <summary>
/// Сражаемся - это кнопка для покупки брони если ее нет
/// баланс денег - для того чтобы понять будет ли покупка, если акк результаться сохранится новый стейт и после перезапуска игры попадем сюда, значит покупка будет
/// условие не не достикается если выбрали кнопка назад
/// первое улучшение оружия
/// </summary>
public class TutorialBuyFirstArmorAndUpgrade : TutorialStateBase
{

    public TutorialBuyFirstArmorAndUpgrade(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {

        Debug.Log(this + " Enter");

        // Saves only when the stored step differs, so re-entering after a restart sends no
        // duplicate save.
        if (_needSave && GameEnvironment.Instance.Player.GetData().tutorialStep != Number)
        {
            Debug.Log(this +
                        " сохранить стейт на сервере StageType" + StageType +
                        "; Number = " + Number);
            GameEnvironment.Instance.Player.SaveTutorial(Number);
        }

        //если нет брони отправит на TutorialStepBuyArmor
        if (!GameEnvironment.Instance.Armory.IsHasArmory())
        {
            entity.StepBuyArmor();
        }
        else
        {
            //при авторизации если броня куплена, то это для обходного варианта если акк сбросят, чтобы отмотался стейт на TutorialStepBuyArmor при авторизации
            if (GameEnvironment.Instance.Player.GetBattlesCount() == 2 
                && GameEnvironment.Instance.Player.GetCurrentRankLevel() <= 5
                )       
            {
                //если после датлога купили апгрейд, то значит второй раз не открывать
                if (entity.UpgradeWeaponCount() == 0)
                {
                    entity.UpgradeWeaponCheckState();
                }else
                {
                    entity.SetState(ETutorialStageType.TutorialEndWeaponUpgrade);
                }
                // Return keeps the profile window from also opening after the state change.
                return;
            }

            LobbySceneManager.Instance.MainContext.OnMyProfileWindowClick();
        }
    }

    public override void Exit(TutorialLobbyManager entity)
    {
        Debug.Log(this + " Exit");
    }
}
