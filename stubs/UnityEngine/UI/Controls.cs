// Stand-in for UnityEngine.UI.Slider, Dropdown and ScrollRect: value controls that raise onValueChanged when their value changes.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float maxValue { get; set; } = 1f;
        public float value
        {
            get => current;
            set
            {
                // The lower bound is fixed at 0 here because this stub has no minValue; Unity
                // clamps between minValue and maxValue.
                var v = Mathf.Clamp(value, 0f, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => current;
            set
            {
                // With no options this stub sets the value to 0 and may raise onValueChanged;
                // Unity's Dropdown ignores the set while options is empty.
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public Vector2 velocity { get; set; }
        public void StopMovement() => velocity = Vector2.zero;
    }
}
