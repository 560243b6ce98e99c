// Stand-in for the FingerGestures gesture events (Gesture, SwipeGesture, TapGesture, DragGesture, PinchGesture): what a recognizer hands to OnSwipe/OnTap/OnDrag/OnPinch.
using System;
using UnityEngine;

public abstract class Gesture
{
    /// <summary>The object under the finger when the gesture started.</summary>
    public GameObject Selection;
    public Vector2 Position;
    public GestureRecognizer Recognizer { get; internal set; }
}

public class SwipeGesture : Gesture
{
    public FingerGestures.SwipeDirection Direction;
    public Vector2 Move;
}

public class TapGesture : Gesture
{
    public int Taps = 1;
}

public class DragGesture : Gesture
{
    /// <summary>The phase (the project's ContinuousGesturePhase: None, Started, Updated, Ended).</summary>
    public GesturePhase Phase;
    /// <summary>Movement since the previous update, in pixels.</summary>
    public Vector2 DeltaMove;
}

public class PinchGesture : Gesture
{
    public GesturePhase Phase;
    /// <summary>Change of the gap between the two fingers since the previous update, in pixels.</summary>
    public float Delta;
}

/// <summary>
/// The phase of a continuous gesture. The phase enum (ContinuousGesturePhase) is declared in src/, which this library cannot
/// see, so the value is kept as the enum's number: any enum converts to it, and it compares with the enum's values.
/// </summary>
public readonly struct GesturePhase : IEquatable<GesturePhase>
{
    readonly int value;
    GesturePhase(int value) { this.value = value; }

    public static implicit operator GesturePhase(Enum phase) => new GesturePhase(phase == null ? 0 : Convert.ToInt32(phase));
    public static bool operator ==(GesturePhase a, GesturePhase b) => a.value == b.value;
    public static bool operator !=(GesturePhase a, GesturePhase b) => a.value != b.value;
    public bool Equals(GesturePhase other) => value == other.value;
    public override bool Equals(object obj) => obj is GesturePhase p && Equals(p) || obj is Enum e && value == Convert.ToInt32(e);
    public override int GetHashCode() => value;
    public override string ToString() => value.ToString();
}
