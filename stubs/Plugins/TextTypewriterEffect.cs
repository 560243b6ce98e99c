// Stand-in for the TextTypewriterEffect asset: reveals the characters of the Text on its object over time, Speed characters a second.
using UnityEngine;
using UnityEngine.UI;

namespace TextTypewriterEffect
{
    public class TextTypewriterEffect : MonoBehaviour
    {
        /// <summary>Characters revealed per second.</summary>
        public float Speed = 30f;

        private Text _text;
        private string _fullText;
        private string _written;
        private float _shown;

        /// <summary>On first use takes the Text's current string as the line to type and hides it.</summary>
        private bool Begin()
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
                if (!_text) return false;
                _fullText = _text.text ?? "";
                _shown = 0f;
                Write(0);
            }
            // The game put another string into the Text: typing stops and the string stays as given.
            if (_text.text != _written)
            {
                _fullText = _written = _text.text ?? "";
                _shown = _fullText.Length;
            }
            return true;
        }

        private void Write(int count)
        {
            _written = _fullText.Substring(0, Mathf.Min(count, _fullText.Length));
            _text.text = _written;
        }

        public bool IsComplete() => !Begin() || _shown >= _fullText.Length;

        public void ShowAll()
        {
            if (!Begin()) return;
            _shown = _fullText.Length;
            Write(_fullText.Length);
        }

        private void Update()
        {
            if (!Begin() || _shown >= _fullText.Length) return;
            int before = (int)_shown;
            _shown = Mathf.Min(_fullText.Length, _shown + Speed * Time.deltaTime);
            if ((int)_shown != before) Write((int)_shown);
        }

        private void OnDestroy()
        {
            // Removed half-way: the line is left whole, unless the Text was given another string meanwhile.
            if (_text && _fullText != null && _text.text == _written) _text.text = _fullText;
        }
    }
}
