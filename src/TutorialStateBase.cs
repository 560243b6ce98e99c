
/// <summary>
/// Базовый класс для стейтов
/// </summary>
public abstract class TutorialStateBase : IFsmState<TutorialLobbyManager>
{
    public ETutorialStageType StageType { get; private set; }
    /// <summary>
    /// The step number that subclasses compare with the player's stored tutorialStep and save.
    /// </summary>
    public int Number { get; private set; }
    /// <summary>
    /// Set once by the constructor. Subclasses check it in Enter to decide whether to save Number.
    /// </summary>
    internal bool _needSave;

    public abstract void Enter(TutorialLobbyManager entity);
    public abstract void Exit(TutorialLobbyManager entity);

    protected TutorialStateBase(int number, ETutorialStageType sType,bool needSave)
    {
        StageType = sType;
        Number = number;
        _needSave = needSave;
    }
}
