/*
 * Sends a password reset request for an entered email through the user API, with the panel's
 * buttons disabled while it waits. OnPasswordResetted re-enables them on failure and deactivates
 * the panel on success.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class ResetPassPanel : PanelView
    { 
        public InputField email;
        private UserAPI _api;
        private EnableAllButtons _allButtons;

        void Start() {
            // Cached in Start, so Core.main must exist by then.
            _api = Core.main.API.user;
            _allButtons = GetComponent<EnableAllButtons>();
        }

        public void OnPasswordResetted(bool success)
        {
            // On success the panel is only deactivated; this path does not call base.Hide.
            if(!success) _allButtons.on();
            else gameObject.SetActive(false);
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
        }

        public void SetEmail(string email)
        {
            this.email.text = email;
        }

        bool ValidateEmail()
        {
            bool success = true;
            if (!StringUtil.IsValidEmail(email.text))
            {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["email_invalid"], false);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// An invalid email shows a notice and sends nothing.
        /// </summary>
        public void ResetPassword() {
            if (ValidateEmail())
            { 
                _allButtons.off();
                _api.ResetPassword(email.text);                
            }
        }
    }
}
