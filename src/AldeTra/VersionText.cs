/*
 * Shows "Version:" plus Application.version in the required Text component, with "Dev. " in front
 * when debug is true; Awake shows the non-debug form, and Cache fetches the component on first
 * use.
 */
using UnityEngine;

namespace AldeTra
{
	[RequireComponent (typeof (UnityEngine.UI.Text))]
	public class VersionText : MonoBehaviour
	{
		private UnityEngine.UI.Text _text;

		private void Cache()
		{
			if (!_text)_text = GetComponent<UnityEngine.UI.Text>();
		}

		void Awake()
		{
			UpdateVersion(false);
		}

		public void UpdateVersion(bool debug)
		{
			Cache();
			_text.text = (debug)? "Dev. " : string.Empty;
			_text.text += "Version:" + Application.version;
		}
	}
}
