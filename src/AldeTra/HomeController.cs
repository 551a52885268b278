/*
 * Drives the home scene: it gathers every screen under this object, shows the one for the current
 * type and switches screens on request while recording history. On start it joins the main room
 * and shows the tutorial when needed. After that it shows at most one warning popup. A static
 * lockdown flag, raised when the player has no goalkeeper, blocks navigation once the goalkeeper
 * screen opens.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Purchasing;

namespace AldeTra
{
    public class HomeController : MonoBehaviour
    {
        /// <summary>
        /// Static, so it keeps its value across scene loads; nothing in this class resets it.
        /// </summary>
        public static bool GoalkeeperLockdown		= false;

		/// <summary>
		/// Screen to open once on the next start; Start consumes it and resets it to Home.
		/// </summary>
		public static ScreenTypes forceJump = ScreenTypes.Home;

        Interfaces.IScreenView currentScreen;
        [SerializeField]
        ScreenTypes currentScreenType;
        public ScreenTypes CurrentScreenType
        {
            get
            {
                return currentScreenType;
            }
        }
        NavigationHistoryController _history;

        public List<Interfaces.IScreenView> iscreens = new List<Interfaces.IScreenView> ();

        /// <summary>
        /// Set in Start and used by the static HandleGoalkeeperLockdown.
        /// </summary>
        private static HomeController _instance;

        TutorialPopup tutPop;
        private void Start()
        {
            if(!Core.IsSet)
                return;

            AudioManager.PlayMusic(false, "music1");

            Core.main.TryingAutoLogin = false;
            Core.main.gameModel = null;

            _instance = this;


            _history = GetComponent<NavigationHistoryController>();
            
            // The true argument includes inactive children; each screen is hidden here, and the
            // first one found is shown as Home.
            Component[] comps = gameObject.GetComponentsInChildren(typeof(ScreenViewBase), true);
            foreach (var item in comps)
            {
                iscreens.Add(item as Interfaces.IScreenView);
                item.gameObject.SetActive(false);
            }

            currentScreen = iscreens[0];
            currentScreenType = ScreenTypes.Home;

			if (currentScreen != null) currentScreen.Show();

            Core.main.moss.JoinRoom("main");
            Core.main.moss.UpdateStatus(string.Empty);
            
            
            bool showTutorial = Core.main.player.ShowTutorial;
            if (showTutorial) {
                tutPop = Core.notify.Show(NotifyType.Tutorial) as TutorialPopup;
                // Warning popups wait until the tutorial closes.
                tutPop.OnCloseEvent += ShowWarningMessages;
            } else {
                ShowWarningMessages();
            }
			

			if (forceJump != ScreenTypes.Home)
			{
				NavigateTo(forceJump);
				forceJump = ScreenTypes.Home;
			}
			else
			{
				_history.NavigationPanel.Hide();
			}

            
        }

        private void ShowWarningMessages(IPopup obj = null)
        {
            // Unsubscribes so the callback runs once per tutorial popup.
            if (tutPop != null) { tutPop.OnCloseEvent -= ShowWarningMessages; }
            
            // At most one popup is shown, in this order: no goalkeeper, then no sponsor, then new
            // season info. A KeeperId below zero sends the player to the goalkeeper screen.
            if (Core.main.player.KeeperId < 0)
            {
                PopUpOk noKeeperPopup = Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("keeper_quit"), false) as PopUpOk;
                noKeeperPopup.OnOkEvent += (p) =>
                {
                    // Navigation comes before the flag, since NavigateTo refuses to move while the
                    // lockdown is on.
                    NavigateTo(ScreenTypes.GoalKeeper);
                    GoalkeeperLockdown = true;
                };
            }
            else if (Core.main.player.Sponsor == null || Core.main.player.Sponsor.id == 0)
            {
                ShowSponsorPop();
            }
            else if (Core.main.player.NewSeasonInfo)
            {
                ShowSeasonPopup();
            }
        }

        #region Season Ending
        private void ShowSeasonPopup()
        {
            Core.notify.Show(NotifyType.SeasonEndPopup);
        }
        #endregion

        private void ShowSponsorPop()
		{
			PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, string.Empty, MultiLangText.Translate("no_sponsor_info"), false) as PopUpOkCancel;
			popup.OnOkEvent += (p) => { NavigateTo(ScreenTypes.Finance); };
		}

        public void NavigateTo(ScreenTypes screenType)
        {
            // Under lockdown a notice is shown and nothing moves; asking for the current screen
            // also does nothing.
            if (_HandleGoalkeeperLockdown() || currentScreenType == screenType)
                return;

            _history.Add(currentScreenType, screenType);

            currentScreen.Hide();
            currentScreen = null;
            // The loop has no break, so if several screens share a type the last one wins.
            foreach (var item in iscreens)
            {
                if( item.GetScreenType() == screenType)
                {
                    currentScreen = item;
                }
            } 

            if(currentScreen != null)
            {
                currentScreen.Show();
                currentScreenType = screenType;
            }
            else if(screenType == ScreenTypes.QuickGame)
            {
                // With no matching screen, QuickGame is handled by loading the lobby scene.
                currentScreenType = screenType;
                UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
			}
        }
        
        /// <summary>
        /// Unlike NavigateTo, it adds no history entry, hides every other screen and runs even when
        /// the target is already current.
        /// </summary>
        public void BackTo(ScreenTypes screenType)
        {
            if (_HandleGoalkeeperLockdown()) { return; }

            currentScreen = null;
            foreach (var item in iscreens)
            {
                if (item.GetScreenType() == screenType)
                {
                    currentScreen = item;
                }
                else
                {
                    item.Hide();
                }
            }

            if(currentScreen != null)
            {
                currentScreen.Show();
                currentScreenType = screenType;
            }
            else if(screenType == ScreenTypes.QuickGame)
            {
                currentScreenType = screenType;
                UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
            }
        }

        public void BackHome()
        {
            NavigateTo(ScreenTypes.Home);
        }


        #region GoalKeeper State
        /// <summary>
        /// Static access to the lockdown check; it needs Start to have set the instance.
        /// </summary>
        public static bool HandleGoalkeeperLockdown()
        {
            return _instance._HandleGoalkeeperLockdown();
        }
        protected bool _HandleGoalkeeperLockdown()
        {
            if (GoalkeeperLockdown)
            {
            Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("keeper_lockdown"), false);
                return true;
            }
            return false;
        }
        #endregion

        public ScreenTypes GetScreenType
        {
            get
            {
                return currentScreenType;
            }
        }
		public void GoToQuickGame()
		{
			// Tells the lobby to start searching as soon as it opens.
			LobbyController.autoSearch = true;
			NavigateTo(ScreenTypes.QuickGame);
		}

		/// <summary>
		/// ContextMenu lets this run from the component's menu in the Unity editor; it flags test
		/// data for the tour lobby and then loads that scene.
		/// </summary>
		[ContextMenu("Start test tour")]
		public void StartTourTest()
		{
			TourLobbyController.debugData = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene("TourLobby");
		}


	}
}
