/*
 * Screen view adding nothing to ScreenMainView; all behavior is inherited.
 */
using UnityEngine;
using AldeTra.Interfaces;

namespace AldeTra {
	public class PlayMenu : ScreenMainView, IScreenView {
		
	}
}
