/// <summary>
/// Reset modes: Default 0, NextFrame 1, EndOfTouchSequence 2.
/// </summary>
public enum GestureResetMode
{
    Default,
    NextFrame,
    EndOfTouchSequence,
}
