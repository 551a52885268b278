/*
 * Confirmation popup for signing a player, whose whole message is built as one rich-text string
 * from translated phrases and highlighted values.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra; 

namespace AldeTra
{ 
	public class SignKeeperPopup : PanelView
	{
		public Color highlightColor;
		public Text Text;
        /// {0}
        /// Your about to sign
        /// {1}
        /// Nombre
        /// {2}
        /// You will be charged
        /// {3}
        /// precio1
        /// {4}
        /// and
        /// {5}
        /// precio2
        /// {6}
        /// from your first wage
		const string format = "{0} {1}\n{2} {3} {4}\n{5} {6}";

		public override void Show()
		{
			base.Show();
			this.gameObject.SetActive(true);
		}

		public override void Hide()
		{
			base.Hide();
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Fills the seven format slots, alternating translated phrases with highlighted size-50
		/// values: the name closes the first line, price1 the second and price2 the third. Both
		/// prices arrive as already formatted strings.
		/// </summary>
		public void SetData(string name, string price1, string price2)
		{
            string text = string.Format(format,
				MultiLangText.Translate("your_about_to_sign"),
				StringUtil.RichTextColor(highlightColor, StringUtil.RichTextSize(50, name)),
				MultiLangText.Translate("you_will_be_charged"),
				StringUtil.RichTextColor(highlightColor, StringUtil.RichTextSize(50,price1)),
				MultiLangText.Translate("signing_cost_plus"),
				StringUtil.RichTextColor(highlightColor, StringUtil.RichTextSize(50,price2)),
				MultiLangText.Translate("from_first_wage"));
			Text.text = text;
		}

		/// <summary>
		/// Cancel only hides the popup; no event is raised.
		/// </summary>
		public void CancelClick()
		{
			Hide();
		}
	}
}
