/*
 * Makes the canvas scale with screen size against a reference resolution read in Start from the
 * "Descriptor" resource.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
	public class DesignScaler : MonoBehaviour
	{
 		[SerializeField] private float _designWidth = 0f;
 		[SerializeField] private float _designHeight = 0f;
 		
		private CanvasScaler _scaler;

        private ApplicationDescription _data;

        // Use this for initialization
        void Start () {
            _data = Resources.Load("Descriptor") as ApplicationDescription;
        	Setup(_data.DesignWidth,_data.DesignHeight);
        }

		public void Setup(float width, float height) {
        	_designWidth = width;
            _designHeight = height;
            // Setup can also be called directly; it overwrites the serialized sizes.
            _scaler = GetComponent<CanvasScaler>();
            _scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // A value of 1 makes scaling follow the screen height only.
            _scaler.matchWidthOrHeight = 1;
            _scaler.referenceResolution = new Vector2 (_designWidth, _designHeight);
        }
	}
}
