/*
 * Error popup that writes its message into messageHolder instead of passing it to the base Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class PopUpError : Popup {

    public Text messageHolder;

	public override void Show (string message = "") {
		base.Show("");
		messageHolder.text = message;
	}

	public override void Hide () {
		base.Hide();
	}
}
}
