// Stand-in for the FingerGestures recognizer components: each delivers its gesture as a message (OnSwipe, OnTap, OnDrag, OnPinch) to the components of its target object.
using System.Reflection;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    /// <summary>Name of the method the gesture is delivered to.</summary>
    public string EventMessageName;
    /// <summary>Object whose components receive the message; this object when not set.</summary>
    public GameObject EventMessageTarget;

    protected GestureRecognizer(string messageName) { EventMessageName = messageName; }

    /// <summary>Delivers <paramref name="gesture"/> as the host's input layer would on recognising it: a disabled recognizer
    /// delivers nothing. Returns how many methods received it.</summary>
    public int Raise(Gesture gesture)
    {
        if (gesture == null || !isActiveAndEnabled) return 0;
        gesture.Recognizer = this;
        var target = EventMessageTarget ? EventMessageTarget : gameObject;
        int delivered = 0;
        foreach (var component in target.GetComponents<MonoBehaviour>())
        {
            if (!component) continue;
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(EventMessageName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new[] { gesture.GetType() }, null);
                if (method == null) continue;
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, new object[] { gesture }, null);
                delivered++;
                break;
            }
        }
        return delivered;
    }
}

public class SwipeRecognizer : GestureRecognizer { public SwipeRecognizer() : base("OnSwipe") { } }
public class TapRecognizer : GestureRecognizer { public TapRecognizer() : base("OnTap") { } }
public class DragRecognizer : GestureRecognizer { public DragRecognizer() : base("OnDrag") { } }
public class PinchRecognizer : GestureRecognizer { public PinchRecognizer() : base("OnPinch") { } }
