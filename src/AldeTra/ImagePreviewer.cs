/*
 * Shows a sprite chosen by numeric id from the serialized items, plus optional text lines, using
 * the Image and Text components found among its children. Every enable runs Init once to cache
 * those children and then clears the view, so data has to be set after the object is enabled. Each
 * SetData overload searches items in order and stops at the first matching id. If nothing matches,
 * the current sprite stays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra 
{
	public class ImagePreviewer : MonoBehaviour 
	{
		public ItemData[] items;

		protected Text[] _texts;
		Image _image;
		bool _initiated;

		/// <summary>
		/// ClearData sets this to -1.
		/// </summary>
		public int Id {get;set;}

		public Image image {
			get {return _image;}
		}

		void OnEnable () {
			if (!_initiated) {
				Init ();
			}

			ClearData ();
		}


		protected virtual void Init () {

			_initiated = true;
			// Passing true includes inactive children. Texts follow hierarchy order, and the
			// four-argument SetData writes only the first two.
			_texts = GetComponentsInChildren<Text> (true);
			_image = GetComponentInChildren<Image> (true);

		}


		public void SetData(string id) {

			int parsedId = 0;
			// When parsing fails parsedId stays 0, so the loop looks for the item with id 0.
			if( int.TryParse( id, out parsedId) ) {

				for (int i = 0; i < items.Length; i++) {
					if (_image && items [i].id == parsedId) {					
						_image.sprite = items[i].sprite;
						// Resizes the Image to the sprite's pixel size.
						_image.SetNativeSize();

						break;
					}
				}
			} else {

				for (int i = 0; i < items.Length; i++) {
					if (_image && items [i].id == parsedId) {					
						_image.sprite = items[i].sprite;
						_image.SetNativeSize();

						break;
					}
				}
			}
		}


		public void SetData(int id) {

			for (int i = 0; i < items.Length; i++) {
				if (_image && items [i].id == id) {					
					_image.sprite = items[i].sprite;
					_image.SetNativeSize();

					break;
				}
			}
		}


		public virtual void SetData(int id, string text1, string text2, int spriteId) {

			Id = id;

			// With fewer than two Text children, both texts are skipped and only Id and the sprite
			// change.
			if (_texts != null && _texts.Length > 1) {
				_texts [0].text = text1;
				_texts [1].text = text2;
			}

			for (int i = 0; i < items.Length; i++) {
				if (_image && items [i].id == spriteId) {					
					_image.sprite = items[i].sprite;
					_image.SetNativeSize();

					break;
				}
			}
		}

		public void ClearData () {

			// Clearing runs on every enable, so an Id of -1 marks an empty view.
			Id = -1;

			if (_image) {
				_image.sprite = null;
			}

			if (_texts != null) {
				for (int i = 0; i < _texts.Length; i++) {
					_texts [i].text = string.Empty;
				}
			}
		}

		/// <summary>
		/// One entry of the items table, mapping an id to the sprite shown for it.
		/// </summary>
		[System.Serializable]
		public struct ItemData {
			public int id;
			public Sprite sprite;
		}
	}
}
