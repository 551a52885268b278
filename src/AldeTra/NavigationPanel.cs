/*
 * Navigation bar whose buttons depend on the screen: Show(true) offers back and logout, and
 * Show(false) offers back and home. Hide does not deactivate the object itself; it hides back and
 * home and leaves logout visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Aldetra;
using UnityEngine.SceneManagement;

namespace AldeTra
{
    public class NavigationPanel : PanelView
    {
        public Button BackButton;
        public Button LogoutButton;
        public Button HomeButton;

        public void Show(bool isHome)
        {
            Show();
            this.HomeButton.gameObject.SetActive(!isHome);
            this.BackButton.gameObject.SetActive(true);
            this.LogoutButton.gameObject.SetActive(isHome);
        }

        public override void Show()
        {
            base.Show();
            this.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
            this.HomeButton.gameObject.SetActive(false);
            this.BackButton.gameObject.SetActive(false);
            this.LogoutButton.gameObject.SetActive(true);
        } 
    }
}
