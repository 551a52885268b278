/*
 * Holds the credits popup's cancel listener only while the object is enabled, so repeated shows do
 * not stack listeners. Cancel hides the panel first and then raises CancelEvent, so subscribers
 * react after it has closed.
 */
using UnityEngine;
using AldeTra;
using UnityEngine.UI;

using System;

namespace AldeTra
{
    public class CreditsPopUp : PanelView
    {
        public Button CancelButton;
        public Action CancelEvent;

        protected override void OnEnable()
        {
            base.OnEnable();
            CancelButton.onClick.AddListener(OnCancel);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.CancelButton.onClick.RemoveAllListeners();
        }

        void OnCancel()
        {
            this.Hide();
            CancelEvent.SafeInvoke();
        }

        public override void Show()
        {
            base.Show();
            this.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
            this.gameObject.SetActive(false);
        }
    } 
}
