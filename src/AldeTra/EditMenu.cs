/*
 * Declares an empty screen type that adds nothing to ScreenMainView.
 */
namespace AldeTra {

	public class EditMenu : ScreenMainView, AldeTra.Interfaces.IScreenView {
		

	}
}
