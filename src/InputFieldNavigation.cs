/*
 * Holds an array of selectables for tab order and the current EventSystem. Its coroutine waits one
 * frame, then moves an InputField's caret to the end of its text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputFieldNavigation : MonoBehaviour
{
		[Header ("InputTab")]
		public Selectable[] tabSelection;
		private int currentTabSelection = 0;
		private EventSystem system;
		private const int NULL_INDEX = -1;
		private int objPos = NULL_INDEX;

		void Start ()
		{
				system = EventSystem.current;
		}

		IEnumerator MoveTextEnd_NextFrame (InputField inputField)
		{
				// Yielding once defers the caret move until the next frame.
				yield return 0;
				inputField.MoveTextEnd (false);
		}
}
