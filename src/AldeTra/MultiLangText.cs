/*
 * Fills a UI Text from Core's locale table by key and applies casing options. On enable, an empty
 * key is taken from the Text's current content, so the authored text acts as the key.
 * SetTexts(key) swaps the key at runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace AldeTra {
	[UnityEngine.RequireComponent(typeof(Text))]
	public class MultiLangText : MonoBehaviour {

		public string key;
		public bool lowercase, uppercase, capitalize;

		Text _text;

		void OnEnable() {
			if (!Core.IsSet) return;
			if (_text == null) {
				_text = GetComponent<Text>();
			}

			if (String.IsNullOrEmpty(key)) {
				key = _text.text;
			}

			SetTexts();
		}

		void OnDisable() {
		}

		void OnLangChanged() {
			SetTexts();
		}

		public void SetTexts(string key) {
			this.key = key;
			SetTexts();
		}

		public void SetTexts() {
			if (_text == null) {
				_text = GetComponent<Text>();
			}

			if (_text == null) return;

			string txt = Core.locale[key];
			// An empty translation keeps the displayed text, and casing still applies. If both
			// casing flags are set, lowercase wins, and capitalize runs last.
			if (txt == String.Empty) {
				txt = _text.text;
			}
			if (uppercase) {
				txt = txt.ToUpperInvariant();
			}
			if (lowercase) {
				txt = txt.ToLower();
			}

			if (capitalize) {
				txt = StringUtil.FirstCharToUpper(txt);	
			}


			_text.text = txt;
		}

		public static string TranslateCapitalize(string key) {
			return StringUtil.FirstCharToUpper(Core.locale[key]);
		}

		public static string Translate(string key) {
			return Core.locale[key];
		}

		public static string Translate(string key, params string[] args) {
			// The translation acts as the format string, so its {0}, {1} placeholders take args in
			// order.
			return String.Format(Core.locale[key], args);
		}
	}
}
