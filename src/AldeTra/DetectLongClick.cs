using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace AldeTra
{
    /// <summary>
    /// Raises OnLongClick once the pointer has been held down on this object for Duration
    /// seconds.
    /// </summary>
    public class DetectLongClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float Duration = 2f;
        public UnityEvent OnLongClick = new UnityEvent();

        private float _downTime = -1f;

        public void OnPointerDown(PointerEventData eventData) { _downTime = Time.realtimeSinceStartup; }

        public void OnPointerUp(PointerEventData eventData) { _downTime = -1f; }

        void Update()
        {
            if (_downTime >= 0f && Time.realtimeSinceStartup - _downTime >= Duration)
            {
                _downTime = -1f;
                OnLongClick.Invoke();
            }
        }
    }
}
