/*
 * Shows tutorial dialog text during a player's first battle by setting flags on the battle scene's
 * main context after delays. Start subscribes to the local player's death and, when the battle
 * count is 0, queues the first-battle message. The first death in such a battle queues a second
 * message prefixed with the upper-cased player name.
 */
using DG.Tweening;
using UnityEngine;

public class BattleTutorialHelper : MonoBehaviour
{
	private const float SHOW_TIME = 10f;
    private const float START_DELAY_TIME = 2f;

    /// <summary>
    /// Limits the first-death message to one per instance of this component.
    /// </summary>
    private bool _isShowFirstDieDialog;
    
    // Use this for initialization
    private void Start ()
    {
        RegisterActions();
		if(GameEnvironment.HasInstance && 
			GameEnvironment.Instance.Player != null &&
			GameEnvironment.Instance.Player.GetBattlesCount() == 0)
			ShowAndHide(Localization.CheckKey("TK_BATTLE_DIALOG_FIRST_BATTLE"), START_DELAY_TIME, SHOW_TIME);
    }

    private void RegisterActions()
    {
        if (GameEnvironment.HasInstance)
        {
			GameEnvironment.Instance.BattleModel.PlayerModel.ActionDie += OnMyDeath;
        }
    }

    private void UnregisterActions()
    {
        if (GameEnvironment.HasInstance)
        {
			GameEnvironment.Instance.BattleModel.PlayerModel.ActionDie -= OnMyDeath;
        }
    }

    private void OnMyDeath(HitData obj)
    {
		if (GameEnvironment.Instance.Player.GetBattlesCount() == 0 && !_isShowFirstDieDialog)
        {
            string playerName = GameEnvironment.Instance.Player.GetData().name.ToUpper();
            ShowAndHide(playerName + " " + Localization.CheckKey("TK_BATTLE_DIALOG_FIRST_DIE"), START_DELAY_TIME, SHOW_TIME);
            _isShowFirstDieDialog = true;
        }
    }

    private void ShowAndHide(string text, float startDelayTime, float showTime)
    {
        // The text appears after startDelayTime, and the hide is scheduled only at that point.
        // With 2 s and 10 s, the text shows at 2 s and hides at 12 s.
        DOVirtual.DelayedCall(startDelayTime, () =>
        {
            BattleSceneManager.Instance.MainContext.IsShowTutorialDialog = true;
            BattleSceneManager.Instance.MainContext.TutorialDialogText = text;
            
            DOVirtual.DelayedCall(showTime, Hide);
        });
    }

    private void Hide()
    {
        BattleSceneManager.Instance.MainContext.IsShowTutorialDialog = false;
    }

    private void OnDestroy()
    {
        UnregisterActions();
    }
}
