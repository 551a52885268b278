/*
 * Component whose Awake is empty, so it has no runtime effect.
 */
using UnityEngine;

namespace AldeTra {
	public class Instantiator : MonoBehaviour {

		void Awake() {

		}

	}
}
