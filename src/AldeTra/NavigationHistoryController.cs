/*
 * Keeps a bounded list of previously visited screen types for back navigation on the home screen.
 * Add pushes a screen and trims the oldest entries beyond Core.settings.maxHistoryLevels. Retrieve
 * pops the newest, falls back to Home when empty, and refreshes the NavigationPanel. Back passes
 * the popped screen to the HomeController taken in Start, unless
 * HomeController.HandleGoalkeeperLockdown returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AldeTra
{
    public class NavigationHistoryController : MonoBehaviour
    {
        public NavigationPanel NavigationPanel;
        /// <summary>
        /// Mirrors history.Count; it changes alongside every add and removal.
        /// </summary>
        public int Count;
        public List<ScreenTypes> history = new List<ScreenTypes>();

        private HomeController _controller;

        private void Start()
        {
            _controller = GetComponent<HomeController>();
        }

        private void ShowNavigation(ScreenTypes current)
        {
            // The panel is told it is in quit mode when the screen is Home.
            bool toQuit = current == ScreenTypes.Home;
            if (Count > 0) NavigationPanel.Show(toQuit);
            else NavigationPanel.Hide();
        }

        private void OnLogoutConfirm()
        {
        }

        public void Back()
        {
            if (HomeController.HandleGoalkeeperLockdown())
            {
                return;
            }
            _controller.BackTo(Retrieve());
        }

        private void OnCloseProfileScreenConfirm(IPopup p)
        {
            if (HomeController.HandleGoalkeeperLockdown())
            {
                return;
            }
            _controller.BackTo(Retrieve());
        }

        public void Add(ScreenTypes type, ScreenTypes current)
        {
            history.Add(type);
            Count++;

            ShowNavigation(current);

            // Example: with a limit of 5, a sixth Add brings Count to 6, and the loop drops the
            // oldest entry to bring it back to 5.
            if (Count <= Core.settings.maxHistoryLevels) return;

            while (history.Count > Core.settings.maxHistoryLevels)
            {
                history.RemoveAt(0);
                Count--;
            }
        }

        public ScreenTypes Retrieve()
        {
            // An empty history yields Home and leaves the panel unchanged.
            if (Count == 0)
            {
                return ScreenTypes.Home;
            }

            ScreenTypes type = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Count--;

            ShowNavigation(type);

            return type;
        }

        #region Actions:

        public void Logout()
        {
            PopUpOkCancel p = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("logout"), MultiLangText.Translate("logout_confirm")) as PopUpOkCancel;
            p.OnOkEvent += delegate(IPopup popup)
            {
                Core.Instance.tryAutoLogin = false;
                Core.main.moss.Disconnect();
            };
        }

        #endregion
    }
}
