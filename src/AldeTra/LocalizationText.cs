/*
 * Sets the Text once in Start to the localized string for id; this component does not pick up
 * later language changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra{
	[RequireComponent(typeof(Text))]
	public class LocalizationText : MonoBehaviour 
	{

		public string id;

		void Start () 
		{
			GetComponent<Text>().text = Core.locale[id];
		}
	}
}
