/*
 * Draws a horizontal fill bar by setting an image's width to a 0 to 1 value times the width the
 * image had at Awake, with an optional percentage text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class Bar : MonoBehaviour
    {
        public RectTransform image;
        public Text percentValueText;

        protected float _value;
        protected float _fullValueWidth;

        protected virtual void Awake()
        {
          // Falls back to a child named "Bar" when no image is assigned.
          if(!image) image = transform.Find("Bar").GetComponent<RectTransform>();

           _fullValueWidth = image.sizeDelta.x;
            
        }
        public void AnimateToValue(float value, float time = 1, float delay = 0,bool changeValueText = true) {
            // Always tweens from 0, not from the current value. With changeValueText false the
            // width changes but the text does not.
            LeanTween.value(gameObject, 0, value,time).setOnUpdate((float val) =>
            {

                if (changeValueText)
                    Value = val;
                else {
                    _value = val;
                    float width = _value * _fullValueWidth;
                    Vector2 size = image.sizeDelta;
                    size.x = width;
                    image.sizeDelta = size;

                }
            }).setEase(LeanTweenType.easeOutCirc).setDelay(delay);
        }

        public float Value
        {
            set
            {
                _value = value;
                // A full width of 200 and a value of 0.25 give a width of 50 and the text "25%".
                // The int cast truncates, so 0.999 shows "99%".
                float width = _value * _fullValueWidth;
                Vector2 size = image.sizeDelta;
                size.x = width;
                image.sizeDelta = size;
                if (percentValueText)
                percentValueText.text = ((int)(_value * 100f)) + "%";
            }
            get { return _value; }
        }
    }
}
