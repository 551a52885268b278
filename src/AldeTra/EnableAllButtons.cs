/*
 * Gathers the Buttons under this GameObject, including inactive ones, removes any listed in
 * ignoreButtons, puts externalButtons that are not already present in front, and turns the
 * interactable flag of that whole set on or off. refresh rebuilds the cached set in both Awake and
 * Start. on and off rebuild it only while it is still null, so buttons added later are left out
 * until refresh runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class EnableAllButtons : MonoBehaviour
    {

        /// <summary>
        /// The set that on and off act on; null until refresh has run.
        /// </summary>
        Button[] _buttons;
        public Button[] ignoreButtons;
        [Tooltip("Adicional buttons we want to control outside of children")]
        public Button[] externalButtons;

        private void Awake()
        {
            refresh();
        }

        // Use this for initialization
        void Start()
        {
            refresh();
        }

        public void on()
        {
            if (_buttons == null)
            {
                refresh();
            }

            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].interactable = true;
            }
        }

        public void off()
        {
            if (_buttons == null)
            {
                refresh();
            }

            for (int i = 0; i < _buttons.Length; i++)
            {
                Log.doLog("BTT: " + _buttons[i].name);
                _buttons[i].interactable = false;
            }
        }

        public void refresh()
        {
            _buttons = GetComponentsInChildren<Button>(true);
            if (ignoreButtons != null && ignoreButtons.Length > 0)
            {
                List<Button> allButtons = new List<Button>(_buttons);
                for (int i = 0; i < ignoreButtons.Length; i++)
                {
                    // The Contains check skips ignored buttons that are not children; Remove takes
                    // out one entry per ignored button.
                    if (allButtons.Contains(ignoreButtons[i])) {
                        allButtons.Remove(ignoreButtons[i]);
                    }
                }
                _buttons = allButtons.ToArray();
            }
            if (externalButtons != null && externalButtons.Length > 0)
            {
                var adicionalButtons = new List<Button>(externalButtons);

                // The loop walks backwards so RemoveAt does not skip the next entry. An external
                // button that is already in the set is dropped so it is not listed twice. For
                // example, externals [A, B] with B a child give [A] followed by the children.
                for (int i = adicionalButtons.Count - 1; i >= 0; i--)
                {
                    if (System.Array.IndexOf(_buttons, adicionalButtons[i]) >= 0)
                    {
                        adicionalButtons.RemoveAt(i);
                    }
                }

                // External buttons end up first, followed by the children in hierarchy order.
                adicionalButtons.AddRange(_buttons);
                _buttons = adicionalButtons.ToArray();
            }
        }

    }
}
