/*
 * Row of child Image dots that shows a history of results: 1 draws red, 2 draws green and anything
 * else draws blank, and non-blank dots bounce when set. By default dots fill from left to right
 * and the row is wiped once it is full. With slideLeft, new values scroll in and the oldest drop
 * out. IsOneMode keeps only the first dot shown.
 */
namespace AldeTra {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class DotsView : MonoBehaviour {

		public Sprite dotGreen;
		public Sprite dotRed;
		public Sprite dotBlank;

		public List<int> values = new List<int>();

		[SerializeField]
		private Image[] _images;
		private bool _initialized = false;
		private bool _isOneMode = false;

		public bool slideLeft = false;

		private void Init () {
			_initialized = true;
			// Inactive children are included, so dots hidden in one mode are still found.
			_images = GetComponentsInChildren<Image>(true);
			ClearData();
		}

		void OnEnable() {
			if (!_initialized) Init ();
		}

		[ContextMenu("ClearData")]
		public void ClearData() {
			values.Clear ();
			if (!_isOneMode) {
				for (int i = 0; i < _images.Length; i++) {
					var img = _images[i];
					img.gameObject.SetActive(true);
					img.transform.localScale = Vector3.one;
					img.sprite = dotBlank;
					img.SetNativeSize();
				}
			}else {
				Image img = _images[0];
				img.gameObject.SetActive(true);
				img.transform.localScale = Vector3.one;
				img.sprite = dotBlank;
				img.SetNativeSize();

				for (int i = 1; i < _images.Length; i++) {
					img = _images[i];
					img.transform.localScale = Vector3.one;
					img.sprite = dotBlank;
					img.SetNativeSize();
					img.gameObject.SetActive(false);
				}
			}
		}

		public void AddValue(int val) {
			if (!slideLeft) {
				if (_isOneMode) {
					values.Clear();
				}
				// With 5 dots already holding 5 values, the sixth value clears the row and lands
				// in dot 0.
				int next = values.Count + 1;
				if (next > _images.Length) {
					ClearData ();
					next = values.Count + 1;
				}
				values.Add (val);
				next = values.Count-1;
				var img = _images [next];
				
				img.sprite = values[next] == 1 ? dotRed : values[next] == 2 ? dotGreen : dotBlank;
				img.SetNativeSize();
				if (img.sprite != dotBlank) {
					img.transform.ScaleAnim(.6f, 2f, 1f, LeanTweenType.easeOutBounce);
				}
			}else {

				// With 3 dots holding 1,2,1, adding 2 drops the first value and redraws the row as
				// 2,1,2.
				if (values.Count >= _images.Length) {
					values.RemoveAt(0);
				}
				values.Add (val);
				for (int i = 0; i < _images.Length; i++) {
					var img = _images[i];
					if(i < values.Count) { img.sprite = values[i] == 1 ? dotRed : values[i] == 2 ? dotGreen : dotBlank;}
					else img.sprite = dotBlank;
					img.SetNativeSize();
				}
				if(_images[values.Count-1].sprite != dotBlank){
					_images[values.Count-1].transform.ScaleAnim(.6f, 2f, 1f, LeanTweenType.easeOutBounce);
				}
			}
		}

		/// <summary>
		/// Setting the mode always clears the values and redraws the row.
		/// </summary>
		public bool IsOneMode
		{
			get { return _isOneMode; }
			set{
				_isOneMode = value;
				ClearData();
			}
		}
	}
}
