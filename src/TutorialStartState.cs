using UnityEngine;
/// <summary>
///стейт для которого не надо ничего делать если пепезаходим, а перед этим нуна логика если закрыли окно или что-то случилось, пример перешли в другую игру и назад назад
/// при следующем входе иначе кнопки исчезнут
/// </summary>
public class TutorialStartState : TutorialStateBase
{
    /// <summary>
    /// Deliberately empty: entering or leaving this state leaves the lobby unchanged and saves
    /// nothing.
    /// </summary>
    public TutorialStartState(int number, ETutorialStageType sType, bool needSave) : base(number, sType, needSave)
    {
    }

    public override void Enter(TutorialLobbyManager entity)
    {
    }

    public override void Exit(TutorialLobbyManager entity)
    {
    }
}
