/// <summary>
/// Tutorial state-machine state over entity type T, tagged with a stage type and number, with enter
/// and exit hooks that receive the entity.
/// </summary>
public interface IFsmState<T>
{
    ETutorialStageType StageType { get; }

    int Number { get; }

    void Enter(T entity);

    void Exit(T entity);
}
