/*
 * Slides an on-screen keyboard panel in and out with LeanTween and turns key strings from
 * UIKeyboard into edits of one target InputField. Key presses arrive through ReceivedString, which
 * treats the delete, return and "Change" strings specially and inserts any other string at the
 * caret.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace AldeTra
{
    public class KeyboardController : MonoBehaviour
    {
#region Public Fields
        /// <summary>
        /// Panel moved vertically: Show tweens it to a y equal to its own height, and Hide tweens
        /// it back to 0.
        /// </summary>
        public RectTransform Keyboard;

        public bool ShowOnStart;

        [Tooltip("The place where we should deliver the output")]
        public InputField TargetInput;

        public float AnimSpeed = 0.6f;

        [Header("Special Keys")]
        public string DeleteKey = "DELETE";
        public string ReturnKey = "RETURN";

        public UnityEvent OnKeyboardShown  = new UnityEvent();
        public UnityEvent OnKeyboardHided = new UnityEvent();
        #endregion

        void Start()
        {
            if(ShowOnStart)
                Show();
        }

        [ContextMenu("Show")]
        public void Show()
        {
            // Listeners run before the tween starts, not after it finishes.
            OnKeyboardShown.Invoke();
            LeanTween.moveY(Keyboard, Keyboard.sizeDelta.y, AnimSpeed);
        }

        [ContextMenu("Hide")]
        public void Hide()
        {
            OnKeyboardHided.Invoke();
            LeanTween.moveY(Keyboard, 0, AnimSpeed);
        }

        #region UI Methods

        /// <summary>
        /// Setup the target input field where we should deliver the output
        /// </summary>
        /// <param name="textBox"></param>
        public void SetTarget(InputField textBox = null)
        {
            // Passing nothing or null detaches the keyboard, and ReceivedString then ignores every
            // key.
            TargetInput = textBox;
        }

        /// <summary>
        /// Callback for getting the services from the UiKeyboard scripts
        /// </summary>
        public void ReceivedString(UIKeyboard whichKeyboard, string input)
        {
            

            if(TargetInput == null)
            {
                return;
            }

            //Check if the string is any special
            //We have default delete, change and hide and others character,
            if (input.Equals(DeleteKey))
            {
                // Deletes the character before the caret, and at position 0 nothing happens.
                // Inside the text the caret then moves back one; at the end the last character is
                // dropped.
                if (TargetInput.caretPosition > 0)
                {
                    if (TargetInput.caretPosition < TargetInput.text.Length)
                    {
                        TargetInput.text = TargetInput.text.Remove(TargetInput.caretPosition - 1, 1);
                        TargetInput.caretPosition--;
                    }
                    else
                    {
                        TargetInput.text = TargetInput.text.Substring(0, TargetInput.text.Length - 1);
                    }
                }
            }
            else if (input.Equals(ReturnKey))
            {
                Hide();
            }
            else if (input.Equals("Change")) //This is only for the demonstration
            {
                // Random.Range with integers excludes the upper bound, so font sizes run from 25
                // to 49.
                whichKeyboard.FontSize = Random.Range(25, 50);
                whichKeyboard.FontColor = new Color(Random.value, Random.value, Random.value);
                whichKeyboard.KeyColor = new Color(Random.value, Random.value, Random.value);

                whichKeyboard.ShouldUpdateKeyColor = true;      //We use this flag for updating colors so that we dont run update() everytime.

                whichKeyboard.ChangeKeyImageAndColor();
                whichKeyboard.ChangeLabelFontAndSize();
            }
            else
            {
                // Any other string, including a multi-character one, is inserted whole, and the
                // caret advances by one.
                TargetInput.text = TargetInput.text.Insert(TargetInput.caretPosition, input);
                TargetInput.caretPosition++;
            }
        }
        #endregion
    }
}
