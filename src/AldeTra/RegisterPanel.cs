/*
 * Drives a registration form. It checks the fields locally, sends them to the user API, and marks
 * the matching error labels from the bit flags of the reply. The register button stays disabled
 * until the terms toggle is on. Showing the panel hides the server panel, and cancelling or hiding
 * returns to the login panel and shows the server panel again. Awake takes the API from Core.main
 * only when the core is set, so Regist relies on the core having been ready when the panel woke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class RegisterPanel : PanelView
    {    
        public GameObject loginPanel;
        public TermsPanel termsPanel;
        public Toggle TermsButton;
        public Button RegisterButton;
        public Button CancelButton;
        [Header("InputFields")]
        public InputField Username;
        public InputField Email;
        public InputField ClubName;
        public InputField Password;
        public InputField PasswordRepeat;
        public Dropdown Country;
        [Header("Labels")]
        public ErrorLabel UsernameLabel;
        public ErrorLabel EmailLabel;
        public ErrorLabel ClubNameLabel;
        public ErrorLabel PasswordLabel;
        public ErrorLabel Password2Label;
        public ErrorLabel CountryLabel;
        [Header("private")]
        private InputField[] _inputFields;
        [Range(15, 50)]
        public int usernameLenght = 25;
        [Range(15,50)]
        public int clubNameLenght = 35;
        ApiController _api;
        EnableAllButtons _allButtons;
        ServerPanel _serverPanel;

        void Awake() {
            // Leaves _api unset when the core is not ready yet.
            if(!Core.IsSet) return;
            _api = Core.main.API;
        }

        void Start()
        {
            TermsButton.onValueChanged.AddListener(OnTermsChange);
            CancelButton.onClick.AddListener(OnCancel);
            // Collects only the children active at this point, so ResetFields clears just these.
            _inputFields = GetComponentsInChildren<InputField>();
            _allButtons = GetComponent<EnableAllButtons>();
            // Starts with registration disabled, whatever the toggle's initial state.
            OnTermsChange(false);
            // The limits default to 35 and 25 characters, and the inspector range keeps them
            // between 15 and 50.
            ClubName.characterLimit = clubNameLenght;
            Username.characterLimit = usernameLenght;
        }

        protected override void Init()
        {            
            base.Init();
            // Looked up once and may stay null; every use checks it.
            if(!_serverPanel) _serverPanel = FindObjectOfType<ServerPanel>();
        }

        void OnCancel() {            
            ResetFields();
            loginPanel.gameObject.SetActive(true);
            if (_serverPanel) _serverPanel.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        void OnTermsChange(bool value)
        {
            RegisterButton.interactable = value;
        }

        void ResetFields() {
            foreach (InputField field in _inputFields)
            {
                field.text = string.Empty;
            }
        }

        public void AcceptTerms(bool accept) {
            TermsButton.isOn = accept;
        }

        void ValidateApiData()
        { 
            // Buttons stay off until the callback turns them back on. A code of 0 returns early
            // and leaves them off while the login runs.
            if (_allButtons) _allButtons.off();
            _api.user.ConnectRegister(Username.text,Email.text,Password.text, ClubName.text, Country.GetComponent<CountrySelector>().CurrentId, OnRegisterCallback);
        }

        void OnRegisterCallback(GenericResponseVO response)
        {
            if (response.code == 0) return;
            
            // RET_UNKNOWN is matched by equality, not as a bit, and only re-enables the buttons.
            if (response.code == (int)GenericResponseErrors.RET_UNKNOWN) {
                if (_allButtons) _allButtons.on();
                return;
            }
            // The remaining codes are bit flags, so one reply can mark several labels. A code with
            // both RET_INVALID_EMAIL and RET_TEAM_EXISTS set marks the email and club name labels.
            // Three flags map to the email label, three to club name and two to username.
            if ((response.code & (int)GenericResponseErrors.RET_INVALID_EMAIL) > 0)
            {
                EmailLabel.MarkAsError();
            }
            if ((response.code & (int)GenericResponseErrors.RET_IS_BLACKLISTED) > 0)
            {
                EmailLabel.MarkAsError();
            }
            if ((response.code & (int)GenericResponseErrors.RET_ACCOUNT_EXISTS) > 0)
            {
                EmailLabel.MarkAsError();
            }

            if ((response.code & (int)GenericResponseErrors.RET_INVALID_TEAMNAME) > 0)
            {
                ClubNameLabel.MarkAsError();
            }
            if ((response.code & (int)GenericResponseErrors.RET_TEAM_EXISTS) > 0)
            {
                ClubNameLabel.MarkAsError();
            }
            if ((response.code & (int)GenericResponseErrors.RET_TEAMNAME_BLACKLISTED) > 0)
            {
                ClubNameLabel.MarkAsError();
            }

            if ((response.code & (int)GenericResponseErrors.RET_INVALID_USERNAME) > 0)
            {
                UsernameLabel.MarkAsError();
            }
            if ((response.code & (int)GenericResponseErrors.RET_USERNAME_BLACKLISTED) > 0)
            {
                UsernameLabel.MarkAsError();
            }
            // Buttons come back on after any reply with a non-zero code.
            if (_allButtons)
                _allButtons.on();
        }

        bool ValidateData()
        {
            bool success = true;

            // The else if chain stops at the first failing check, so only one message shows. With
            // an empty username and a bad email, only the username error appears. The order is
            // username, email, passwords, club name.
            if (Username.text == string.Empty)
            {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["username_empty"], false);
                UsernameLabel.MarkAsError();
                success = false;
            }
            else if (!StringUtil.IsValidEmail(Email.text) || Email.text == string.Empty)
            {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["email_invalid"], false);
                EmailLabel.MarkAsError();

                success = false;
            }
            else if (Password.text != PasswordRepeat.text || Password.text == string.Empty || PasswordRepeat.text == string.Empty)
            {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["pass_not_match"], false);

                PasswordLabel.MarkAsError();
                Password2Label.MarkAsError();

                success = false;
            }
            else if (ClubName.text == string.Empty)
            {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["club_name_empty"], false);
                ClubNameLabel.MarkAsError();
                success = false;
            }

            return success;
        }

        public void OpenTermsPanel() {

            termsPanel.Show();
        }

        /// <summary>
        /// Entry point for the register action; nothing reaches the API unless every local check
        /// passes.
        /// </summary>
        public void Regist()
        {
            if (ValidateData())
            {
                ValidateApiData();
            }
        }
        public override void Show()
        {

            base.Show();
            gameObject.SetActive(true);
            if (_serverPanel) _serverPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The login panel is activated before base.Hide, and this object is deactivated last.
        /// </summary>
        public override void Hide()
        {
            loginPanel.gameObject.SetActive(true);
            base.Hide();
            if (_serverPanel) _serverPanel.gameObject.SetActive(true);
            gameObject.SetActive(false);
            
        }
    }
}
