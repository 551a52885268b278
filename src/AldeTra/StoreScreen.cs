/*
 * The store screen pages through the sub-screens listed in subScreens. Show refreshes credits,
 * opens the BANK tab and requests the user's addons. ShowSubScreen, by array index or by enum
 * type, shows the match and hides the others. ShowView records the current index and subtitle,
 * toggles the bottom menu and sets the arrow buttons. NextPage and PrevPage step through the array
 * by index.
 */
using AldeTra;
using AldeTra.Interfaces;
using UnityEngine;

namespace AldeTra{
	public class StoreScreen : ScreenViewBase, IScreenView {
	    //Tip: Don't forget to edit the enum below, when changing this array, and vice-versa
		public SubScreenData[] subScreens;
	    /// <summary>
	    /// An index into subScreens, not an enum value, so paging follows array order.
	    /// </summary>
	    public int _current = 0;
	    private string _subtitleKey = string.Empty;

		public enum SubScreen : int{
			BANK = 0,
			EXTRAS,
			SHOES,
			EQUIPMENT
		}

        [System.Serializable]
        public struct SubScreenData{
            public SubScreen type;
            public GameObject view;
        }
		
		public override void Show ()
		{
			base.Show ();
            Core.main.moss.GetUserCredits (Core.main.player.GetCredits_callback);
			ShowSubScreen (SubScreen.BANK);
			Core.main.API.addon.GetUserAddons ();
		}

	    /// <summary>
	    /// This version hides only views that are currently shown, whereas the type version calls
	    /// Hide on every view that does not match.
	    /// </summary>
	    public void ShowSubScreen(int index){
	        for (int i = 0; i < subScreens.Length; i++)
	        {
	            var data = subScreens[i];
                SubScreenView view = data.view.GetComponent<SubScreenView>();
                
                // An entry with no SubScreenView is deactivated and skipped.
                if(view == null){
					data.view.SetActive (false);
					continue;
				}

				if(i == index){
					ShowView (view, i);
				}else if (view.IsShown) {
					view.Hide ();
				}
	        }
	    }

        public void ShowSubScreen(SubScreen type)
        {
            for (int i = 0; i < subScreens.Length; i++)
            {
                var data = subScreens[i];
                SubScreenView view = data.view.GetComponent<SubScreenView>();

                if (view == null)
                {
                    data.view.SetActive(false);
                    continue;
                }

                // If several entries share a type, each is shown in turn and _current ends at the
                // last of them.
                if (type == data.type)
                {
                    ShowView(view, i);
                }
                else
                {
                    view.Hide();
                }
            }
        }

		private void ShowView(SubScreenView view, int index){
			_current = index;
			_subtitleKey = view.TitleKey;

			// The shared bottom menu is hidden when the view brings its own bottom bar.
			if (view.BottomBar != null) {
				bottomMenu.gameObject.SetActive (false);
			} else {
				bottomMenu.gameObject.SetActive (true);
			}

			SetTitle ();
			view.Show();
			UpdateButtons (_current);
		}

		private void UpdateButtons (int index)
		{
			GroupScreenTitle groupTitle = title as GroupScreenTitle;	
			// Example: with 4 sub-screens, index 0 disables left and enables right, and index 3
			// disables right.
			groupTitle.leftButton.interactable = index > 0;
			groupTitle.rightButton.interactable = index < subScreens.Length - 1;
		}

		public override void SetTitle ()
		{
			// The title component is found on first use, inactive children included.
			if (title == null) {
				title = topHeader.GetComponentInChildren<GroupScreenTitle> (true);
			}

			if (title != null && !string.IsNullOrEmpty (TitleKey)) {
				(title as GroupScreenTitle).SetTitle (TitleKey, _subtitleKey);
			}
		}

		public void NextPage(){
			// Paging stops at both ends instead of wrapping around.
			if (_current < subScreens.Length - 1){
				_current++;
				ShowSubScreen (_current);
			}
		}

		public void PrevPage(){
			if (_current > 0) {
				_current--;
				ShowSubScreen (_current);
			}
		}
	}
};
