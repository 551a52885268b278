/*
 * Popup to send a community message, or to view one with a reply option. In reply mode the fields
 * are read-only and the button reads "reply"; pressing it sends nothing but prefixes the subject
 * with "Re: " and switches to compose mode. In compose mode the button sends message and subject
 * to _fromID, and the callback shows a notice and closes the popup.
 */
using UnityEngine;

using UnityEngine.UI;

namespace AldeTra {
public class SendMessagePopup : PopUpOk {

	public InputField Subject;
	public InputField Message;
	public Button SendButton;

	public Text Title;

	private CommunityAPI _api;
	private bool _initialized;
	private string _fromID;
	private string _fromName; 
	private EnableAllButtons _allbuttons;
	private bool _reply;
	private Text _buttonText;

	public void Init() {
		WithOverlay = true;
		_api = Core.main.API.community;
		SendButton.onClick.AddListener(OnSendButton);
		_buttonText = SendButton.GetComponentInChildren<Text>();
		_allbuttons = GetComponent<EnableAllButtons>();
		_initialized = true;
	}

	private void OnSendButton() {
		_allbuttons.off();

		if(!_reply) {
			_api.MessageSendTo(_fromID, Message.text, Subject.text, OnSendMessage_callback);
		} else {
			_allbuttons.on();
			// Example: subject "Hello" becomes "Re: Hello".
			Subject.text = "Re: " + Subject.text;
			UpdateReply(false);
		}
	}

	private void OnSendMessage_callback(GenericResponseVO response) {
		
		if(response.code != 0) {
			Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("send_message_error"));
			OnOkClicked();
		} else {
			Core.notify.Show(NotifyType.Info, MultiLangText.Translate("message"), MultiLangText.Translate("send_message_success"));
			AudioManager.PlaySound("message_mail");
			OnOkClicked();
		}
	}

	public void Show(string fromId, string fromName, string subject = "", string message = "", bool reply = false) {
		gameObject.SetActive(true);
		if(!_initialized) Init();
		// Init runs before the base Show since it sets WithOverlay.
		base.Show("");

		_fromID = fromId;
		_fromName = fromName;
		_allbuttons.on();
		Title.text = _fromName;

		Subject.text = subject;
		UpdateReply(reply);
		// Set after UpdateReply, which empties Message in reply mode, so the given message stays
		// visible.
		Message.text = message;
	}

	private void UpdateReply(bool reply) {
		_reply = reply;
		_buttonText.text = MultiLangText.Translate(_reply ? "reply" : "send_message");
		Subject.interactable = Message.interactable = !_reply;
		if(_reply) Message.text = string.Empty;
	}
}
}
