/*
 * Popup contract: it is shown with an optional message and hidden, and it exposes a close callback
 * that receives an IPopup, a time until it closes, and overlay and persistence switches.
 */
#pragma warning disable
using System;
using UnityEngine;


namespace AldeTra
{
    public interface IPopup
    {
        void Show(string message = "");
        void Hide();
        
        Action<IPopup> OnCloseEvent
        {
            get;
            set;
        }

        float TimeUntilClose
        {
            get;set;
        }

        bool WithOverlay
        {
            get;set;
        }

        bool Persistent
        {
            get;set;
        }
    }
}
