/// <summary>
/// Hover phases: None 0, Enter 1, Exit 2.
/// </summary>
public enum FingerHoverPhase {
    None,
    Enter,
    Exit
}
