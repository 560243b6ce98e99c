/// <summary>
/// Empty abstract base for every event passed through CustomEventDelegate; listeners tell events
/// apart by their concrete type.
/// </summary>
public abstract class CustomEvent
{
}
