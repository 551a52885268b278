/*
 * Turns a Text label to ErrorColor when it is marked as an error, then uses LeanTween to fade it
 * back over 8 seconds to the color it had at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    [RequireComponent(typeof(Text))]
    public class ErrorLabel : MonoBehaviour
    {
        public Color ErrorColor;
        Text _label;
        Color _color;

        void Awake()
        {

        }

        void Start()
        {
            _label = GetComponent<Text>();
            // Captured once at Start as the color every error fade returns to.
            _color = _label.color;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void MarkAsError()
        {
            _label.color = ErrorColor;
            LeanTween.textColor(_label.GetComponent<RectTransform>(), _color, 8);
        }
    }
}
