using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    /// <summary>
    /// Shows a credits amount in the Text on its object, grouped by thousands and coloured by sign:
    /// Negative below zero, Positive otherwise.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class CreditsText : MonoBehaviour
    {
        public Color Positive = new Color(0.2f, 0.8f, 0.2f, 1f);
        public Color Negative = new Color(0.9f, 0.2f, 0.2f, 1f);

        private Text _text;

        protected virtual void OnEnable()
        {
            _text = GetComponent<Text>();
        }

        public void UpdateText(double value)
        {
            if (!_text) _text = GetComponent<Text>();
            _text.text = StringUtil.FormatCredits(value);
            _text.color = value < 0 ? Negative : Positive;
        }
    }
}
