/*
 * Popup for sending a bug report or a contact message, with the player's email as a read-only
 * subject. Show activates the object, initializes once, sets the mode and title and empties the
 * message. The send button disables every button and sends the message text through the user API,
 * and the callback shows a result notice and closes the popup via OnOkClicked.
 */
using UnityEngine;

using UnityEngine.UI;

namespace AldeTra {
public class ReportMessagePopup : PopUpOk {

	public InputField Subject;
	public InputField Message;
	public Button SendButton;

	public Text Title;

	private UserAPI _api;
	private bool _initialized;

	private bool _reportBugs;
	private EnableAllButtons _allbuttons;
	private Text _buttonText;

	public void Init() {
		WithOverlay = true;
		_api = Core.main.API.user;
		SendButton.onClick.AddListener(OnSendButton);
		_buttonText = SendButton.GetComponentInChildren<Text>();
		_allbuttons = GetComponent<EnableAllButtons>();
		_initialized = true;
	}

	private void OnSendButton() {
		_allbuttons.off();
		if(_reportBugs) {
			// Only the message text is sent; the subject field is not passed.
			_api.UserReportBug(Message.text, ReportBugOrMessage_callback);
		} else {
			_api.UserReportMessage(Message.text, ReportBugOrMessage_callback);
		}
		
	}

	private void ReportBugOrMessage_callback(GenericResponseVO response) {
		// Code 0 means success; either way the popup closes through the OK path, which also fires
		// OnOkEvent.
		if(response.code != 0) {
			Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("send_message_error"));
		} else {
			Core.notify.Show(NotifyType.Info, MultiLangText.Translate("message"), MultiLangText.Translate("send_message_success"));
			AudioManager.PlaySound("message_mail");
		}
		OnOkClicked();

	}

	private void OnSendMessage(APIResponseModel response) {
		switch(response.code) {
			case APIResponseCode.Error:
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("send_message_error"));
			break;
			case APIResponseCode.Success:
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("message"), MultiLangText.Translate("send_message_success"));
				AudioManager.PlaySound("message_mail");
			break;
		}
		OnOkClicked();
	}

	public void Show(bool reportBugs = false) {
		gameObject.SetActive(true);
		// Init must run before the base Show because it sets WithOverlay, which Show reads.
		if(!_initialized) Init();
		base.Show("");
		
		// Decides which API call OnSendButton makes.
		_reportBugs = reportBugs;
		_allbuttons.on();
		Title.text = MultiLangText.Translate(reportBugs ? "report_bugs" : "contact_us");

		Subject.text = Core.main.player.Email;
		Subject.interactable = false;
		Message.text = string.Empty;
	}
}
}
