/// <summary>
/// Door states start at 1, so the default value 0 names no member.
/// </summary>
public enum DoorState {
    BothClosed = 1,
    LeftOpen = 2,
    RightOpen = 3,
    LeftClosed = 4,
    RightClosed = 5,
}
