/*
 * Purchase prompt whose OK, after the base OK handling, sends the player to the screen in
 * screenType, either directly inside the Home scene or by loading Home with forceJump set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AldeTra {
public class PopUpBuy : PopUpOkCancel {

	public ScreenTypes screenType;

	override protected void OnOkClicked () {
		base.OnOkClicked();
		if(HomeController.HandleGoalkeeperLockdown()) return;
		if(SceneManager.GetActiveScene().Equals(SceneManager.GetSceneByName("Home"))) {
			var control = Object.FindObjectOfType<HomeController>();
			if(control) control.NavigateTo(screenType);
		} else {
			HomeController.forceJump = screenType;
			SceneManager.LoadScene("Home");
		}
	}
}
}
