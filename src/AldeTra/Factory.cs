/*
 * Loads prefabs from Resources, creates each at the origin and caches the instance by name in a
 * static table that every caller shares. Each Get overload first returns a live cached instance.
 * The one-argument form only looks one up; the others load, name, cache and, when given a parent,
 * re-parent a new instance. Destroy removes an instance and clears its entry, so the next loading
 * Get builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Handles the instatiation of prefabs.
/// </summary>
namespace AldeTra {
	public class Factory : MonoBehaviour {
		
		static Hashtable _goList = new Hashtable();

		public static GameObject Get(string goName) {
			// A missing key gives null from the Hashtable, and Unity's == treats a destroyed
			// object as null, so both cases count as absent here.
			if (_goList[goName] as GameObject != null) {
				return _goList[goName] as GameObject;
			}

			return null;
		}

		public static GameObject Get(string goName, GameObject goParent) {
			if (_goList[goName] as GameObject != null) {
				return _goList[goName] as GameObject;
			}

			GameObject go = Instantiate(Resources.Load(goName), Vector3.zero, Quaternion.identity) as GameObject;
			go.name = goName;
			_goList[goName] = go;

			go.transform.SetParent(goParent.transform);

			return go;
		}

		public static GameObject Get(string folderPath, string goName) {
			if (_goList[goName] as GameObject != null) {
				return _goList[goName] as GameObject;
			}

			// The cache key is goName alone, so the same name under two folders shares one entry
			// and the second folder is never loaded.
			GameObject go = Instantiate(Resources.Load(folderPath + "/" + goName), Vector3.zero, Quaternion.identity) as GameObject;
			go.name = goName;
			_goList[goName] = go;

			return go;
		}

		public static GameObject Get(string folderPath, string goName, GameObject goParent) {
			if (_goList[goName] as GameObject != null) {
				return _goList[goName] as GameObject;
			}

			GameObject go = Instantiate(Resources.Load(folderPath + "/" + goName), Vector3.zero, Quaternion.identity) as GameObject;
			go.name = goName;
			_goList[goName] = go;

			go.transform.SetParent(goParent.transform);

			return go;
		}

		public static void Destroy(string goName) {
			if (_goList[goName] == null) {
				return;
			}

			GameObject go = _goList[goName] as GameObject;
			// The argument is a GameObject, so this resolves to Unity's Object.Destroy, not to
			// this string overload.
			Destroy(go);
			_goList[goName] = null;
		}

		/// <summary>
		/// Gets the image object.
		/// </summary>
		/// <returns>The image object.</returns>
		public static Image GetImageObject() {
			// The result is not cached or parented; each call makes a new object with a fully
			// transparent white Image.
			GameObject imageObject = new GameObject();
			Image image = imageObject.AddComponent<Image>();
			image.color = new Color(1, 1, 1, 0);
			return image;
		}
	}
}
