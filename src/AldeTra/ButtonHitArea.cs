/*
 * Adds an invisible Image behind the button's own graphic, sized as the button image's size times
 * offset, as an extra area around the button. The first OnEnable runs Init once. Init caches the
 * Button and builds the area, then the base class marks the panel initialized. BuildArea can also
 * be run again from the context menu, and because of ExecuteInEditMode it also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Button))]
	public class ButtonHitArea : PanelView {

		[SerializeField]
		Image _offSetImage;

		Button _button;

		public Vector2 offset = Vector2.one;

		protected override void OnEnable () {
			base.OnEnable ();

			if (!_initialized) {
				Init ();
			}
		}

		protected override void Init () {

			_button = GetComponent<Button> ();

			BuildArea();

			base.Init ();
		}


		[ContextMenu("Build Area")]
		public void BuildArea() {

			Image[] imgs = GetComponentsInChildren<Image> ();

			// Fewer than two Images means only the button's own graphic exists, so a "Background"
			// child is created; otherwise the second Image found is used unless one is already
			// assigned.
			if (imgs.Length < 2) {

				if (!_button) {
					_button = GetComponent<Button> ();
				}

				GameObject go = new GameObject ();
				go.transform.parent = this.transform;
				go.name = "Background";
				_offSetImage = go.AddComponent<Image> ();

			} else {

				if (!_offSetImage) {
					_offSetImage = imgs [1];
				}
			}
			// Being the first sibling makes it draw behind the other children.
			_offSetImage.transform.SetAsFirstSibling ();

			RectTransform rt = _offSetImage.rectTransform;

			_offSetImage.SetAlpha (0f);

			rt.anchoredPosition = new Vector2 (0, 0);
			// Offset (1.5, 2) on a 100x40 button image gives a 150x80 area.
			rt.sizeDelta = new Vector2 (_button.image.rectTransform.sizeDelta.x * offset.x, _button.image.rectTransform.sizeDelta.y * offset.y);
			rt.localScale = Vector3.one;
			rt.pivot = new Vector2 (0.5f, 0.5f);
		}
	}
}
