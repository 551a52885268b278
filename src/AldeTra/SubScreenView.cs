/*
 * Lazily caches child TransitionBase components on the first Show, then activates the GameObject
 * and plays each transition; Hide only deactivates it.
 */
using AldeTra.Interfaces;
using UnityEngine;

namespace AldeTra
{
    public class SubScreenView : MonoBehaviour, IScreenView
    {
        public string TitleKey;
        public GameObject BottomBar;

		// INTERNAL
		protected bool _isInitalized = false;
		protected TransitionBase[] _transitions = null;

        /// <summary>
        /// Always Home unless a subclass overrides it.
        /// </summary>
        public virtual ScreenTypes GetScreenType()
        {
            return ScreenTypes.Home;
        }
        
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            if(!_isInitalized) Init();

            gameObject.SetActive(true);

            for (int i=0; i< _transitions.Length; i++)
            {
                _transitions[i].Play();
            }
        }

        protected virtual void Init()
        {
            _isInitalized = true;
            // Passing true includes inactive children, since the object may still be hidden when
            // Init runs.
            _transitions = GetComponentsInChildren<TransitionBase>(true);
        }

        public bool IsShown
        {
            get {
                // activeSelf ignores parents, so this stays true under an inactive parent.
                return gameObject.activeSelf;
            }
        }

		
    }
}
