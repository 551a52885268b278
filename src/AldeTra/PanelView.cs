/*
 * Base view with a once-only Init guarded by _initialized. Show runs Init on its first call, while
 * Hide, OnEnable and OnDisable are empty hooks for subclasses to override.
 */
using UnityEngine;

namespace AldeTra
{
	public class PanelView : MonoBehaviour, Interfaces.IViewUI
	{
		protected bool _initialized;

		public bool IsShown {
			// activeSelf reflects only this object's own flag, not whether its parents are active.
			get { return gameObject.activeSelf; }
		}

		public virtual void Hide ()
		{

		}

		public virtual void Show ()	{

			if (!_initialized) {
				Init ();
			}
		}

		protected virtual void Init () {
			
			_initialized = true;

		}

		protected virtual void OnEnable () {

		}

		protected virtual void OnDisable () {

		}
	}
	
}
