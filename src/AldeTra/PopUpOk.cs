/*
 * Popup with an OK button whose click fires OnOkEvent and then hides the popup.
 */
using System;
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.Events;

namespace AldeTra {
public class PopUpOk : Popup {

	public Button okButton;
	public Text messageHolder;
	
	public Action<IPopup> OnOkEvent { get; set; }

	virtual protected void Start() {
		if(okButton)
			okButton.onClick.AddListener(OnOkClicked);
	}

	/// <summary>
	/// For popups destroyed on hide, the handler is dropped before Hide so it cannot fire again.
	/// </summary>
	virtual protected void OnOkClicked() {
		OnOkEvent.SafeInvoke(this);
		if(destroyOnHide) OnOkEvent = null;
		Hide();
	}

	public override void Show (string message = "") {
		base.Show("");
		messageHolder.text = message;
	}

    /// <summary>
    /// Removes the listener added in Start.
    /// </summary>
    virtual protected void OnDestroy() {
        if (okButton)
        {
            okButton.onClick.RemoveListener(OnOkClicked);
        }
    }
}
}
