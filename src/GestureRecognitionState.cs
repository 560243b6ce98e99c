/// <summary>
/// Recognized aliases Ended (4), so FailAndRetry, which follows it, takes the value 5.
/// </summary>
public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Failed,
    Ended,
    Recognized = Ended,
    FailAndRetry,
}
