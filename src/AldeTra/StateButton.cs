/*
 * Cycles a Button through a list of visual states, each pairing a sprite for the Image with a
 * color for the child Text. Awake caches the components, hooks OnClick and applies startState.
 * When autoChangeOnClick is set, each click moves to the next state and wraps to 0 after the last.
 * SetState ignores out-of-range indices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    [RequireComponent(typeof (Button), typeof (Image))]
    public class StateButton : MonoBehaviour
    {
        public bool autoChangeOnClick;
        public int startState;
        public State[] states;

        private Image _image;
        private Text _text;

        private Button _button;


        /// <summary>
        /// Exposes the button's click event and fetches the Button lazily, so listeners can be
        /// added before Awake.
        /// </summary>
        public Button.ButtonClickedEvent onClick
        {
            get
            {
                if (!_button)
                {
                    _button = GetComponent<Button>();
                }

                return _button.onClick;
            }
        }

        private int _currentState;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _button = GetComponent<Button>();
            _text = GetComponentInChildren<Text>();
            _button.onClick.AddListener(OnClick);
			SetState(startState);
        }

        private void OnClick()
        {
            if (!autoChangeOnClick)
            {
                return;
            }


            _currentState++;

            // Wraps around: with three states, state 2 goes to 0.
            if (_currentState >= states.Length)
            {
                _currentState = 0;
            }

            SetState(_currentState);
        }

        public void ResetState()
        {
            SetState(0);
        }

        public void SetState(int index)
        {
            // An invalid index leaves the sprite, color and _currentState unchanged.
            if (index < 0 || index >= states.Length)
            {
                return;
            }
			
			_image.sprite = states[index].sprite;
			_text.color = states[index].textColor;

            _currentState = index;
        }


        [Serializable]
        public class State
        {
            public Color textColor;
            public Sprite sprite;
        }
    }
}
