/// <summary>
/// Gesture phases; None 0 precedes Started, Updated and Ended.
/// </summary>
public enum ContinuousGesturePhase {
    None,
    Started,
    Updated,
    Ended
}
