/// <summary>
/// Holds one current state for an owner and switches states by calling Exit on the old state and
/// Enter on the new one, each with the owner. Configure must run first, since it sets the owner and
/// enters the initial state. RevertToPreviousState re-enters whichever state was current before the
/// last change.
/// </summary>
public class FiniteStateMachine<T>
{
    private T Owner;
    private IFsmState<T> PreviousState;
    private IFsmState<T> GlobalState;

    public FiniteStateMachine()
    {
        CurrentState = null;
        PreviousState = null;
        GlobalState = null;
    }

    public IFsmState<T> CurrentState { get; private set; }

    public void Configure(T owner, IFsmState<T> InitialState)
    {
        Owner = owner;
        ChangeState(InitialState);
    }

    public void ChangeState(IFsmState<T> NewState)
    {
        PreviousState = CurrentState;

        if (CurrentState != null)
        {
            CurrentState.Exit(Owner);
        }

        CurrentState = NewState;

        if (CurrentState != null)
        {
            CurrentState.Enter(Owner);
        }
    }

    public void RevertToPreviousState()
    {
        if (PreviousState != null)
        {
            ChangeState(PreviousState);
        }
    }
}
