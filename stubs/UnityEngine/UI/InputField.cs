// Stand-in for UnityEngine.UI.InputField: editable text with a character limit, change/end-edit events and its Text/placeholder graphics.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        bool focused;

        public string text
        {
            get => value;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (this.value == v) return;
                this.value = v;
                ForceLabelUpdate();
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField() => focused = true;
        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = value; }
        /// <summary>
        /// Does nothing here; Unity moves the caret to the end of the text and extends the
        /// selection when shift is true.
        /// </summary>
        public void MoveTextEnd(bool shift) { }
    }
}
