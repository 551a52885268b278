/*
 * Binds an InputField on the same object to one setting chosen by Group and Key. Awake copies the
 * current value into the field, and Save writes the text back. Only the Sockets group is handled;
 * for other groups, or unknown keys, the field is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
	public class SettingInput : MonoBehaviour {

		public SettingsGroup Group;
		public string Key;

		InputField _input;

		void Awake() {
			_input = GetComponent<InputField>();
			GetData();
		}

		void GetData() {
			if (_input == null) {
				return;
			}

			switch (Group) {
				case SettingsGroup.None:
					break;
				case SettingsGroup.Activity:
					break;
				case SettingsGroup.Sockets:
					switch (Key) {
						case "ServerIp":
							_input.text = Core.settings.ServerIP;
							break;
						case "Port":
							_input.text = Core.settings.ServerPort.ToString();
							break;
						case "KeepAliveTime":
							_input.text = Core.settings.Sockets.KeepAliveTime.ToString();
							break;
					}
					break;
				default:
					break;
			}

		}

		public void Save() {
			if (_input == null) {
				return;
			}

			switch (Group) {

				case SettingsGroup.None:
					break;
				case SettingsGroup.Activity:
					break;
				case SettingsGroup.Sockets:
					// Parsing and key matching are left to SetData, which receives the raw text.
					Core.settings.Sockets.SetData(Key, _input.text);
					break;
				default:
					break;
			}

		}

	}
}
