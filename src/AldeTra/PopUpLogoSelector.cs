/*
 * Lets the player pick a logo from six fixed logo ids in a page slider, starting on the player's
 * current logo. When opened with a profile screen, Confirm hands the chosen id to that screen and
 * closes. Otherwise Confirm saves the id through the user API, and only a successful response
 * raises OnChangedEvent and closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class PopUpLogoSelector : PageSlider<int>
    {
        public Button confirmarButton;
        public Button closeButton;

        private Image _activeImg;
        private int _currentLogo;

        private UserAPI _api;
        private ProfileScreen _profileScreen;

        protected override void Awake()
        {
            base.Awake();
            confirmarButton.onClick.AddListener(OnConfirm);
        }

        protected override void Start()
        {
            base.Start();

            _api = Core.main.API.user;

            closeButton.onClick.AddListener(OnCloseClicked);
        }


        private void OnConfirm()
        {
            if (_profileScreen != null)
            {
                _profileScreen.UpdateLogo(_data[_currentId]);
                OnCloseClicked();

                return;
            }
            //save the changes
            _api.UpdateLogo(_data[_currentId], LogoUpdate_callback);
        }

        private void LogoUpdate_callback(GenericResponseVO response)
        {
            if (response.code == 0)
            {
                OnChangedEvent.SafeInvoke(this);
                OnCloseClicked();
            }
            else
            {
                //some error
            }
        }

        private void OnCloseClicked()
        {
            OnCloseEvent.SafeInvoke(this);
            Hide();
        }

        private void OnDestroy()
        {
            closeButton.onClick.RemoveListener(OnCloseClicked);
        }

        /// <summary>
        /// Each page shows the sprite for the logo id at that index, resized to the sprite's native
        /// size.
        /// </summary>
        protected override void LoadPageData(MaskableGraphic target, int dataIndex)
        {
            (target as Image).sprite = Core.main.gameData.GetLogoById(_data[dataIndex]);
            target.SetNativeSize();
        }

        public override void Show()
        {
            base.Show();

            SetData(new []{1,2,3,4,5,6});
            // Starts without animation on the index of the player's current logo id.
            UpdateSprite(Array.IndexOf(_data, Core.main.player.LogoId), false, -1);
        }

        public void Show(ProfileScreen profileScreen)
        {
            base.Show();
            // The profile screen stays stored, so later Confirm calls keep going to it.
            _profileScreen = profileScreen;
            //this workarround is to fix animation not doint
            _currentId = -1;

            // With _currentId at -1, the equality check in UpdateSprite cannot skip this first
            // selection.
            SetData(new[] { 1, 2, 3, 4, 5, 6 });
            UpdateSprite(Array.IndexOf(_data, Core.main.player.LogoId), false, -1);
        }
    }
}
