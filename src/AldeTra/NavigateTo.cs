/*
 * Sends the user to NavigateTarget when the button is clicked. In the Home scene it asks the
 * HomeController directly; in any other scene it stores the target in HomeController.forceJump,
 * unhooks itself and loads Home. A true result from HandleGoalkeeperLockdown cancels the click.
 */
using UnityEngine;
using Aldetra;
using AldeTra;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AldeTra
{
    [RequireComponent(typeof(Button))]
	public class NavigateTo : MonoBehaviour
	{
		public ScreenTypes NavigateTarget;

		private Button _button;
		HomeController _controller;

		void Start()
		{
			// A controller on a parent is preferred, with a scene-wide search as the fallback.
			_controller = GetComponentInParent<HomeController>(); 
			if (_controller == null)
				_controller = GameObject.FindObjectOfType<HomeController>(); 
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
		}

		void OnClick()
		{ 
			if(HomeController.HandleGoalkeeperLockdown()) return;
			if (SceneManager.GetActiveScene().Equals(SceneManager.GetSceneByName("Home")))
			{
				_controller.NavigateTo(NavigateTarget);
			}
			else
			{
                _button.onClick.RemoveAllListeners();
				HomeController.forceJump = NavigateTarget;
				SceneManager.LoadScene("Home");
			}
		}
	}
}
