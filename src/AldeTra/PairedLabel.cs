/*
 * Shows a localized label, uppercased, in the Text on the same object. SetValue rewrites it as the
 * label plus a value, each wrapped in its own rich-text colour by ColorUtil.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
	public class PairedLabel : MonoBehaviour {

		public Color LabelColor;
		public Color ValueColor;

		public string LabelKey;
		Text _label;
		bool _isInitialized;

		void Awake() {
			
			// When Core is not yet set, Awake skips Init, and SetValue runs it on first use
			// instead.
			if (!Core.IsSet ) {
				return;
			}
			if (!_isInitialized) {
				Init ();
			}
		}


		void Init ()
		{
			_label = GetComponent<Text> ();
			_label.text = Core.locale[LabelKey].ToUpper();
			

			_isInitialized = true;
		}

		public void SetValue( string value ) {
			if (!_isInitialized) {
				Init ();
			}
			// Four spaces separate the coloured label from the coloured value.
			_label.text = ColorUtil.RichTextColor (((Color32)LabelColor), Core.locale [LabelKey].ToUpper ()) + "    " + ColorUtil.RichTextColor (((Color32)ValueColor), value);

		}
	}
}
