/*
 * Switches Core's language and restarts when clicked. At Start, if Core exists, it greys out the
 * button for the language already active, or hides the button when Core forces a language.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace AldeTra {
	[RequireComponent(typeof(Button))]
	public class LanguageButton : MonoBehaviour {

		public string language;

		Button _but;

		void Awake() {
			_but = GetComponent<Button>();
			_but.onClick.AddListener(OnClick);
		}

		void Start() {
			if (Core.IsSet) {
				if (String.IsNullOrEmpty(Core.Instance.forcedLanguage)) {
					_but.interactable = (language != Core.Language);
				} else {
					this.gameObject.SetActive(false);
				}
			}
		}

		void OnClick() {
			if (!Core.IsSet) return;
			Core.UpdateLanguageAndRestart(language);
		}
	}
}
