/// <summary>
/// Finger motion phases None, Started, Updated and Ended, numbered 0 to 3.
/// </summary>
public enum FingerMotionPhase {
    None,
    Started,
    Updated,
    Ended
}
