/// <summary>
/// Whether the cursor is captured for aiming: battles lock it when the player takes control and unlock it
/// for menus and message boxes.
/// </summary>
public static class MouseLock
{
    public static bool MouseLocked { get; set; }
}
