/*
 * Finishes every running appearance effect under this object at once. Awake gathers each of six
 * switch component types, on this object and its children, into its own list. A list stays null
 * when no component of its type is found. SkipAllEffects then calls Skip on every gathered
 * component, type by type in a fixed order, and only its first call does anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkipEffects : MonoBehaviour
{
    private List<AlternatelySwitch> ListAlternatelySwitch;
    private List<CounterSwitch> ListCounterSwitch;
    private List<SliderCounterSwitch> ListSliderCounterSwitch;
    private List<TransparencySwitch> ListTransparencySwitch;
    private List<ScaleSwitch> ListScaleSwitch;
    private List<MoveSwitch> ListMoveSwitch;
    /// <summary>
    /// Set on the first SkipAllEffects call and not cleared in this class, so later calls return at
    /// once.
    /// </summary>
    private bool isSkipAnimation;

    private void Awake()
    {
        // GetComponentsInChildren without includeInactive skips inactive objects. Switches on
        // objects inactive during Awake are never collected, so later skips cannot reach them.
        AlternatelySwitch[] tempAlternatelySwitch = GetComponentsInChildren<AlternatelySwitch>();
        if (tempAlternatelySwitch != null && tempAlternatelySwitch.Length > 0)
        {
            ListAlternatelySwitch = new List<AlternatelySwitch>();
            foreach (AlternatelySwitch tempElement in tempAlternatelySwitch)
            {
                ListAlternatelySwitch.Add(tempElement);
            }
        }

        CounterSwitch[] tempCounterSwitch = GetComponentsInChildren<CounterSwitch>();
        if (tempCounterSwitch != null && tempCounterSwitch.Length > 0)
        {
            ListCounterSwitch = new List<CounterSwitch>();
            foreach (CounterSwitch tempElement in tempCounterSwitch)
            {
                ListCounterSwitch.Add(tempElement);
            }
        }

        SliderCounterSwitch[] tempSliderCounterSwitch = GetComponentsInChildren<SliderCounterSwitch>();
        if (tempSliderCounterSwitch != null && tempSliderCounterSwitch.Length > 0)
        {
            ListSliderCounterSwitch = new List<SliderCounterSwitch>();
            foreach (SliderCounterSwitch tempElement in tempSliderCounterSwitch)
            {
                ListSliderCounterSwitch.Add(tempElement);
            }
        }

        TransparencySwitch[] tempTransparencySwitch = GetComponentsInChildren<TransparencySwitch>();
        if (tempTransparencySwitch != null && tempTransparencySwitch.Length > 0)
        {
            ListTransparencySwitch = new List<TransparencySwitch>();
            foreach (TransparencySwitch tempElement in tempTransparencySwitch)
            {
                ListTransparencySwitch.Add(tempElement);
            }
        }

        ScaleSwitch[] tempScaleSwitch = GetComponentsInChildren<ScaleSwitch>();
        if (tempScaleSwitch != null && tempScaleSwitch.Length > 0)
        {
            ListScaleSwitch = new List<ScaleSwitch>();
            foreach (ScaleSwitch tempElement in tempScaleSwitch)
            {
                ListScaleSwitch.Add(tempElement);
            }
        }

        MoveSwitch[] tempMoveSwitch = GetComponentsInChildren<MoveSwitch>();
        if (tempMoveSwitch != null && tempMoveSwitch.Length > 0)
        {
            ListMoveSwitch = new List<MoveSwitch>();
            foreach (MoveSwitch tempElement in tempMoveSwitch)
            {
                ListMoveSwitch.Add(tempElement);
            }
        }
    }

    /// <summary>
    /// Runs synchronously: every gathered component is skipped within this single call, in the
    /// order of the lists below.
    /// </summary>
    public void SkipAllEffects()
    {
        if (isSkipAnimation)
            return;

        isSkipAnimation = true;

        // A list is null when Awake found no component of that type, hence the check before every
        // loop.
        if (ListAlternatelySwitch != null)
        {
            foreach (AlternatelySwitch element in ListAlternatelySwitch)
            {
                // For AlternatelySwitch, this completes every pending delayed activation and turns
                // all its listed objects on.
                element.Skip();
            }
        }

        if (ListCounterSwitch != null)
        {
            foreach (CounterSwitch element in ListCounterSwitch)
            {
                element.Skip();
            }
        }

        if (ListSliderCounterSwitch != null)
        {
            foreach (SliderCounterSwitch element in ListSliderCounterSwitch)
            {
                element.Skip();
            }
        }

        if (ListTransparencySwitch != null)
        {
            foreach (TransparencySwitch element in ListTransparencySwitch)
            {
                element.Skip();
            }
        }

        if (ListScaleSwitch != null)
        {
            foreach (ScaleSwitch element in ListScaleSwitch)
            {
                // ScaleSwitch and MoveSwitch complete their tween and snap to the scale or
                // position recorded in Awake.
                element.Skip();
            }
        }

        if (ListMoveSwitch != null)
        {
            foreach (MoveSwitch element in ListMoveSwitch)
            {
                element.Skip();
            }
        }
    }
}
