// Stand-in for FingerGestures: the gesture system's scene component, with the project's own SwipeDirection values.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    /// <summary>Swipe directions; DefaultNone and OnEnableWindowLobby are the project's additions (no gesture yields them).</summary>
    public enum SwipeDirection
    {
        None = 0,
        Right = 1 << 0,
        Left = 1 << 1,
        Up = 1 << 2,
        Down = 1 << 3,
        DefaultNone = 1 << 4,
        OnEnableWindowLobby = 1 << 5,
    }
}

/// <summary>Pixel-to-centimetre conversion of gesture distances.</summary>
public static class FingerGesturesExtensions
{
    /// <summary>Screen density used for the conversion (the headless engine reports none).</summary>
    public const float ScreenDpi = 160f;

    public static float Centimeters(this float pixels) => pixels / ScreenDpi * 2.54f;
    public static Vector2 Centimeters(this Vector2 pixels) => new Vector2(pixels.x.Centimeters(), pixels.y.Centimeters());
}
