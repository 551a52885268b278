/*
 * Shows a rating as a row of star images under the child "Front". SetData activates the first
 * Value stars and plays a staggered scale animation on each; ClearData turns every star back on
 * and sets Value to -1. Init runs lazily from OnEnable or the first SetData.
 */
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class StarsView : MonoBehaviour
    {
        private Image[] _stars;
        private bool _initialized;
        public int Value = 1;

        private void Init()
        {
            _initialized = true;
            _stars = transform.Find("Front").GetComponentsInChildren<Image>(true);
            ClearData();
        }

        void OnEnable()
        {
            if (!_initialized)
            {
                Init();
            }
        }

        public void ClearData()
        {
            Value = -1;
            for (var i = 0; i < _stars.Length; i++)
            {
                _stars[i].gameObject.SetActive(true);
            }
        }

        public void SetData(int value = 0)
        {
            if (!_initialized)
            {
                Init();
            }

            Value = value;
            for (var i = 0; i < _stars.Length; i++)
            {
                var star = _stars[i];
                // For example, value 3 with five stars shows indices 0 to 2, with delays of 0, 0.1
                // and 0.2 seconds.
                star.gameObject.SetActive(i < Value);
                if (star.gameObject.activeSelf)
                {
                    star.transform.ScaleAnim(0.6f, 2f, 1f, LeanTweenType.easeOutCirc).setDelay(i * 0.1f);
                }
            }
        }
    }
}
