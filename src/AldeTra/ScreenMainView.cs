/*
 * Base for main views that fade in and out. Show cancels any running tween on the object, restores
 * full opacity and plays every child TransitionIn. Hide clears those transitions, hides the header
 * and bottom menu, and fades the canvas group from 1 to 0 over 0.5 seconds before deactivating the
 * object. Both methods cache the canvas group and transitions on first use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AldeTra {
    public class ScreenMainView : ScreenViewBase {
        protected TransitionIn[] _transitionsIn;
        private CanvasGroup _group;

        public override void Show() {
            base.Show();
            // Cancelling stops a fade started by Hide, whose completion would otherwise deactivate
            // the screen that is being shown again.
            LeanTween.cancel(gameObject);

            if (!_group)
                _group = GetComponentInChildren<CanvasGroup>();

            _group.alpha = 1;
            if (_transitionsIn == null || _transitionsIn.Length == 0) {
                _transitionsIn = GetComponentsInChildren<TransitionIn>(true);
            }

            if (_transitionsIn != null) {
                for (int i = 0; i < _transitionsIn.Length; i++) {
                    _transitionsIn[i].Play();
                }
            }
        }

        public override void Hide() {
            if (!_group)
                _group = GetComponentInChildren<CanvasGroup>(true);

            if (_transitionsIn == null || _transitionsIn.Length == 0) {
                _transitionsIn = GetComponentsInChildren<TransitionIn>(true);
            }

            if (_transitionsIn != null) {
                for (int i = 0; i < _transitionsIn.Length; i++) {
                    _transitionsIn[i].Clear();
                }
            }

            bottomMenu.SetActive(false);
            topHeader.SetActive(false);

            LeanTween.cancel(gameObject);

            LeanTween.value(gameObject, 1, 0, 0.5f)
                .setEase(LeanTweenType.linear)
                .setOnUpdate(val => { _group.alpha = val; })
                .setOnComplete(() => { gameObject.SetActive(false); });
        }
    }
}
