/*
 * Base popup component: Show fades in or disables the overlay Image on the same object and can
 * schedule an automatic Hide, and Hide fires OnCloseEvent and then destroys or deactivates the
 * object. Show does not activate the GameObject itself.
 */
using System;
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.Events;

namespace AldeTra {
public class Popup : MonoBehaviour, IPopup {

	public NotifyType type;
	public bool destroyOnHide = false;

	public object data;

	protected Image _overlay;

	public Action<IPopup> OnCloseEvent {get;set;}

	void OnEnable () {
		_overlay = GetComponent<Image>();
	}

	virtual public void Hide() {
		Log.doLog("hide pop");
		// Cancels a pending timed Hide so a manual close is not followed by a second one.
		CancelInvoke("Hide");
		OnCloseEvent.SafeInvoke(this);
		if(destroyOnHide) {
			OnCloseEvent = null;
			DestroyImmediate(gameObject);
		} else
			gameObject.SetActive(false);
	}

	virtual public void Show(string message = "") {
		if(WithOverlay) {
			LeanTween.cancel(_overlay.gameObject);
			_overlay.FadeIn(0.6f, 0.0f,0.0f,0.4f);
		} else {
			_overlay.enabled = false;
		}
		// Zero or a negative value means no automatic close.
		if(TimeUntilClose > 0.0f) Invoke("Hide", TimeUntilClose);
	}

	/// <summary>
	/// Reflects only this object's own active flag.
	/// </summary>
	public bool IsShown {
		get { return gameObject.activeSelf; }
	}
	public float TimeUntilClose { get; set; }
	public bool WithOverlay { get; set; }
	public bool Persistent { get; set; }
}
}
