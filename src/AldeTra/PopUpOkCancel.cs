/*
 * Adds a cancel button and a header to the OK popup; cancel fires OnCancelEvent and hides.
 */
using System;
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.Events;

namespace AldeTra {
public class PopUpOkCancel : PopUpOk {
	
	public Button cancelButton;
	public Text headerHolder;

	public Action<IPopup> OnCancelEvent {get;set;}

	protected override void Start () {
		base.Start();
		cancelButton.onClick.AddListener(OnCancelClicked);
	}

	void OnCancelClicked () {
		OnCancelEvent.SafeInvoke(this);
		Hide();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        cancelButton.onClick.RemoveListener(OnCancelClicked);
    }

    /// <summary>
    /// The header is set after the message, and only if a header text is assigned.
    /// </summary>
    public void Show (string header, string message) {
		Show(message);
		if (headerHolder) headerHolder.text = header;
	}

	/// <summary>
	/// Clears the cancel handler on destroy-on-hide popups before the base Hide, which clears
	/// OnCloseEvent and destroys the object.
	/// </summary>
	override public void Hide() {
		if(destroyOnHide) OnCancelEvent = null;
		base.Hide();
	}
}
}
