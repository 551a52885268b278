/*
 * Three seconds after start, calls FadeOut on the background image with a time of 1 and the
 * destroy flag set.
 */
using UnityEngine;

namespace AldeTra
{
	public class CoreSystemUI : MonoBehaviour
	{
		public DetectLongClick LongTouxhZone;
		public FadeRawImage Background;

		void Awake()
		{
		}
		// Use this for initialization
		void Start () {
			Invoke("RemoveBackground",3);
			
		}
		
		void RemoveBackground() {
			Background.FadeOut(1,true);
		}
	}
}
