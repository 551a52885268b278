/*
 * A form for suggesting a quiz question, with the question, the answer, three other options and a
 * level. Every field is required before the community API is called. The fields are cleared each
 * time the form is enabled and after a successful send.
 */
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
	public class CreateQuestionForm : MonoBehaviour
	{
		public InputField question;
		public InputField answer;
		public InputField option1;
		public InputField option2;
		public InputField option3;
		public InputField level;

		public Button sendButton;

		private CommunityAPI _api;

		/// <summary>
		/// The listener is added once per component lifetime in Awake, not on each enable, so a
		/// send runs once per click.
		/// </summary>
		void Awake(){
			sendButton.onClick.AddListener (SendForm);
		}

		void OnEnable ()
		{
			question.text = answer.text = option1.text = option2.text = option3.text = level.text = string.Empty;
		}

		public void SendForm ()
		{
			// The community API is looked up on the first send rather than at startup.
			if(_api == null){
				_api = Core.main.API.community;
			}

			// If any of the six fields is empty, the form shows an error and sends nothing. The
			// level field is sent as raw text.
			if (string.IsNullOrEmpty (question.text) || string.IsNullOrEmpty (answer.text) || string.IsNullOrEmpty (option1.text) || string.IsNullOrEmpty (option2.text) || string.IsNullOrEmpty (option3.text) || string.IsNullOrEmpty (level.text)) {
				Core.notify.Show (NotifyType.Info, string.Empty, MultiLangText.Translate ("form_fields_error"));
			} else {
				_api.CreateQuestion (question.text, answer.text, option1.text, option2.text, option3.text, level.text, SuggestQuestion_callback);
			}
		}

		void SuggestQuestion_callback (GenericResponseVO response)
		{
			// Code 0 counts as success. Fields are cleared only then, so after an error the user
			// can resend without retyping.
			if (response.code == 0) {
				question.text = answer.text = option1.text = option2.text = option3.text = level.text = string.Empty;
				Core.notify.Show (NotifyType.Info, string.Empty, MultiLangText.Translate ("suggest_question_success"));
			} else {
				Core.notify.Show (NotifyType.Info, string.Empty, MultiLangText.Translate ("error_generic"));
			}
		}
	}
}
