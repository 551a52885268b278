/*
 * Extension helpers for Transforms: LeanTween slides and scale tweens that can show or hide the
 * object, setters that change one position axis, and removal of all children.
 */
using UnityEngine;
using System.Linq;

namespace AldeTra
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Moves from current X to endX.
		/// </summary>
		public static void SlideX(this Transform tf, float duration, float endX, bool toogleActiveVal)
		{
			// With false the object is activated first and then slides in; with true it slides and
			// is deactivated when the tween completes.
			if (toogleActiveVal == false)
			{
				tf.gameObject.SetActive (true);
				LeanTween.moveLocalX (tf.gameObject, endX, duration).setEase (LeanTweenType.easeOutCirc);
			}
			else
			{
				LeanTween.moveLocalX (tf.gameObject, endX, duration).setEase (LeanTweenType.easeOutCirc).setOnComplete (() => {
					ToggleEnabled (tf, false);
				});
			}
		}

		public static void SlideY(this Transform tf, float duration, float endY, bool toogleActiveVal)
		{
			if (toogleActiveVal == false)
			{
				tf.gameObject.SetActive (true);
				LeanTween.moveLocalY (tf.gameObject, endY, duration).setEase (LeanTweenType.easeOutCirc);
			}
			else
			{
				LeanTween.moveLocalY (tf.gameObject, endY, duration).setEase (LeanTweenType.easeOutCirc).setOnComplete (() => {
					ToggleEnabled (tf, false);
				});
			}
		}

		public static LTDescr SlideY(this Transform tf, float endY, float time, float delay)
		{
			// Tweens the world y, not the local y, from its current value with no ease, writing
			// each step through SetY; the returned descriptor lets callers chain more settings.
			return LeanTween.value(tf.gameObject, tf.position.y, endY, time).setDelay(delay).setOnUpdate((float y) => tf.SetY(y));
		}

		static void ToggleEnabled(Transform target, bool value)
		{
			target.gameObject.SetActive (value);
		}


		public static LTDescr ScaleAnim(this Transform tf, float time, float scaleStart, float scaleEnd, LeanTweenType ease = LeanTweenType.easeInOutCirc)
		{
			// The scale snaps to scaleStart before tweening, and z stays 1 at both ends, so only x
			// and y animate.
			tf.localScale = new Vector3(scaleStart, scaleStart, 1);

			var scale = new Vector3(scaleEnd, scaleEnd, 1);
			return LeanTween.scale(tf.gameObject, scale, time).setEase(ease);
		}

		public static void SetLocalX(this Transform transform, float val)
		{
			// localPosition returns a Vector3 copy, so the edited copy must be assigned back for
			// the change to take effect.
			var pos = transform.localPosition;
			pos.x = val;
			transform.localPosition = pos;
		}

		public static void SetLocalY(this Transform transform, float val)
		{
			var pos = transform.localPosition;
			pos.y = val;
			transform.localPosition = pos;
		}

		public static void SetLocalZ(this Transform transform, float val)
		{
			var pos = transform.localPosition;
			pos.z = val;
			transform.localPosition = pos;
		}

		public static void SetX(this Transform transform, float val)
		{
			var pos = transform.position;
			pos.x = val;
			transform.position = pos;
		}

		public static void SetY(this Transform transform, float val)
		{
			var pos = transform.position;
			pos.y = val;
			transform.position = pos;
		}

		public static void SetZ(this Transform transform, float val)
		{
			var pos = transform.position;
			pos.z = val;
			transform.position = pos;
		}

		public static void RemoveAllChildren(this Transform parent)
		{
			// The children are gathered into a list before any is destroyed, so the loop does not
			// walk the hierarchy while DestroyImmediate removes children from it.
			var children = parent.Cast<Transform>().Select(child => child.gameObject).ToList();
			children.ForEach(Object.DestroyImmediate);
		}
	}
}
