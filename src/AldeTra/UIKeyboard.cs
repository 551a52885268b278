using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    /// <summary>
    /// On-screen keyboard: every child Button is a key that sends its label text to the
    /// KeyboardController above it. Key color and label font size and color can be changed at run
    /// time.
    /// </summary>
    public class UIKeyboard : MonoBehaviour
    {
        public int FontSize = 30;
        public Color FontColor = new Color(0f, 0f, 0f, 1f);
        public Color KeyColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Set to have the next ChangeKeyImageAndColor repaint the keys.
        /// </summary>
        public bool ShouldUpdateKeyColor;

        void Start()
        {
            KeyboardController controller = GetComponentInParent<KeyboardController>();
            foreach (Button key in GetComponentsInChildren<Button>(true))
            {
                Text label = key.GetComponentInChildren<Text>(true);
                if (label) key.onClick.AddListener(() => controller.ReceivedString(this, label.text));
            }
        }

        public void ChangeKeyImageAndColor()
        {
            if (!ShouldUpdateKeyColor) return;
            ShouldUpdateKeyColor = false;
            foreach (Button key in GetComponentsInChildren<Button>(true)) key.image.color = KeyColor;
        }

        public void ChangeLabelFontAndSize()
        {
            foreach (Button key in GetComponentsInChildren<Button>(true))
            {
                Text label = key.GetComponentInChildren<Text>(true);
                if (!label) continue;
                label.fontSize = FontSize;
                label.color = FontColor;
            }
        }
    }
}
