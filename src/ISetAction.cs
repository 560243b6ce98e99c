/// <summary>
/// Lifecycle contract: register and unregister event handlers, plus an OnDestroy hook.
/// </summary>
public interface ISetAction
{
    void RegisterActions();
    void UnregisterActions();
    void OnDestroy();
}
