/*
 * Edits the player's profile (name, club name, password, country, logo and bio) and offers logout
 * and account deletion. Show fills the fields from the player data and listens for updates. Saving
 * asks for confirmation, validates the fields locally, then sends them to the user API with the
 * buttons off. A successful reply stores the new values on the player and returns home; a failed
 * one marks the fields named by the error flags. Leaving with unsaved differences asks before
 * discarding them.
 */
using System.Collections.Generic;
using System.Security;

using UnityEngine;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra {
    public class ProfileScreen : ScreenViewBase, IScreenView {
        public InputField inputName;
        public InputField inputClubName;

        public InputField inputPass;
        public InputField inputPassConfirm;
        public InputField inputEmail;
        public InputField inputMessage;
        public Text keeperText;
        public CountrySelector inputCountry;
        public Image logo;
        public PopUpLogoSelector logoPopup;
        public GKAction userKeeperViewer;
        public ErrorLabel EmailLabel;
        public ErrorLabel UsernameLabel;
        public ErrorLabel ClubNameLabel;
        public ErrorLabel PasswordLabel;
        public ErrorLabel PasswordLabel2;
        public ErrorLabel CountryLabel;
        public ErrorLabel BioLabel;
        private UserAPI _api;
        private PlayerController _player;
        private IPopup _popUp;
        private EnableAllButtons _allButtons;

        private HomeController homeController;

        private MossPQ _moss;
        private int currentLogoId;

        [Range(10, 50)]
        public int playerNameCharLimit = 20;
        
        [Range(10, 40)]
        public int clubNameCharLimit = 35;

        void Start() {
            // The controller is looked for among the parents first, then anywhere in the scene.
            homeController = GetComponentInParent<HomeController>();
            if(homeController == null) {
                homeController = FindObjectOfType<HomeController>();
            }
        }

        public override void Show() {
            base.Show();
            // Removing before adding keeps a single handler across repeated Show calls.
            _player.OnUserDataUpdated -= OnDataUpdated;
            _player.OnUserDataUpdated += OnDataUpdated;
            _allButtons.on();
            UpdatePlayerData();
        }

        private void UpdatePlayerData() {
            inputName.text = _player.Name;
            inputClubName.text = _player.ClubName;
            // The password fields always start empty, so a password counts as changed only when
            // one is typed in.
            inputPass.text = inputPassConfirm.text = string.Empty;
            inputEmail.text = _player.Email;
            inputEmail.interactable = false;
            inputMessage.text = _player.UserBio;
            // The email field is read-only and shown only for Facebook accounts.
            inputEmail.gameObject.SetActive(_player.IsFacebook);
            inputCountry.LoadCountries();
            inputCountry.SetCountry(_player.CountryId);
            keeperText.text = _player.Keeper.name;
            logo.sprite = Core.main.gameData.GetLogoById(_player.LogoId);
            // currentLogoId holds the chosen logo until saving, apart from the player's stored
            // LogoId.
            currentLogoId = _player.LogoId;
            logo.SetNativeSize();
            // The keeper preview gets the keeper type minus one, the keeper id, the equipment id
            // and a hide flag from the player's addons, then is set to stand by.
            userKeeperViewer.updateGK(Core.main.player.Keeper.id_type - 1, Core.main.player.Keeper.id, Core.main.player.GetEquipmentId(), AddonsGameHelper.HideGoalkeeper(_player.Addons));
            userKeeperViewer.standBy();
        }

        /// <summary>
        /// Only the pending logo id and the image change; the player data stays as it is until
        /// saving.
        /// </summary>
        public void UpdateLogo(int logoId) {
            currentLogoId = logoId;
            logo.sprite = Core.main.gameData.GetLogoById(logoId);
            logo.SetNativeSize();
        }

        protected override void OnDisable() {
            base.OnDisable();

            // _player is assigned only in Init, so the handler is removed only after Init has run.
            if(_initialized) {
                _player.OnUserDataUpdated -= OnDataUpdated;
            }
        }

        private void OnDataUpdated(bool success) {
            Log.doLog("Operation sucess: " + success);
            _allButtons.on();
            if (!success) {
                // On failure the buttons come back on and a generic warning is shown; the fields
                // keep what was typed.
                _popUp = Core.notify.Show(NotifyType.Warning, string.Empty, MultiLangText.Translate("error_generic"), false);
            }
            else {
                UpdatePlayerData();
                // After a successful update, club name, division and country are also pushed to
                // the moss service.
                _moss.SetDataMulti(new Dictionary<string, string>() {
                        {PQMossUserVO.KEY_CLUB_NAME, _player.ClubName},
                        {PQMossUserVO.KEY_DIVISION, _player.Division.ToString()},
                        {PQMossUserVO.KEY_COUNTRY_CODE, _player.CountryId.ToString()}
                });
            }
        }

        private void OnSave(IPopup obj) {
            // Runs when the confirmation popup closes. If validation fails, the buttons stay on
            // and nothing is sent.
            _popUp = null;
            if (ValidateData() ) {
                _allButtons.off();
                // Sends the pending logo id and the password field as typed, which is empty if it
                // was left untouched.
                _api.UserUpdateProfile(inputName.text, inputPass.text, inputCountry.CurrentId, inputClubName.text, currentLogoId, inputMessage.text, UpdateProfileCallback);
            }
        }

        public void UpdateProfileCallback(GenericResponseVO response) {
            
            if (!response.sucess) {
                
                  // Code -1 marks no field; it returns early with the buttons enabled again.
                  if (response.code == -1) {
                      _allButtons.on();
                      return;
                  }   
            
                  // Other failure codes are bit flags, one per failed field, and several may be
                  // set at once; ERR_LOGIN_PASSWORD_MD5_REQUIRED is not checked.
                  if ((response.code & MossErrors.ERR_LOGIN_EMAIL_INVALID) != 0) {
                      EmailLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_EMAIL_IN_USE) != 0) {
                      EmailLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_EMAIL_REQUIRED) != 0) {
                      EmailLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_CLUB_NAME_INVALID) != 0) {
                      ClubNameLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_CLUB_NAME_IN_USE) != 0) {
                      ClubNameLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_CLUB_NAME_REQUIRED) != 0) {
                      ClubNameLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_NAME_INVALID) != 0) {
                      UsernameLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.ERR_LOGIN_NAME_REQUIRED) != 0) {
                      UsernameLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.LOGIN_ERR_BIOGRAPHY_REQUIRED) != 0) {
                      BioLabel.MarkAsError();
                  }
                  if ((response.code & MossErrors.LOGIN_ERR_BIOGRAPHY_INVALID) != 0) {
                      BioLabel.MarkAsError();
                  }
                

                _allButtons.on();
            }
            else {
                                // The server accepted the changes, so the typed values are copied
                                // to the player before going home.
                                _player.UpdatePlayerProfile(inputName.text, inputEmail.text, inputClubName.text, inputCountry.CurrentId, currentLogoId, inputMessage.text, inputPass.text, true);
                
                homeController.BackHome();
            }
        }

        private bool ValidateData() {
            // The checks stop at the first failing field, so only one notice and one error mark
            // appear at a time.
            bool result = true;
            if (inputName.text == string.Empty) {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["username_empty"], false);
                UsernameLabel.MarkAsError();
                result = false;
            }
            else if (inputClubName.text == string.Empty) {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["club_name_empty"], false);
                ClubNameLabel.MarkAsError();
                result = false;
            }
            else if (!StringUtil.IsValidEmail(inputEmail.text) || inputEmail.text == string.Empty) {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["email_invalid"], false);
                EmailLabel.MarkAsError();
                result = false;
            }
            else if (inputPass.text != inputPassConfirm.text) {
                Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["pass_not_match"], false);
                PasswordLabel.MarkAsError();
                PasswordLabel2.MarkAsError();
                result = false;
            }
            return result;
        }

        private bool AsDataChanged() {
            // Returns true if any field differs from the player data, and the else-if chain stops
            // at the first difference. A null bio counts as empty, and a password counts only when
            // both password fields are filled.
            bool hasData = false;
            
            if(inputName.text != _player.Name) {
                hasData = true;
            }
            else if(inputClubName.text != _player.ClubName) {
                hasData = true;
            }
            else if(inputPass.text != string.Empty && inputPassConfirm.text != string.Empty) {
                hasData = true;
            }
            else if(inputEmail.text != _player.Email) {
                hasData = true;
            }
            else if(inputMessage.text != (_player.UserBio ?? string.Empty)) {
                hasData = true;
            }
            else if(inputCountry.CurrentId != _player.CountryId) {
                hasData = true;
            }
            else if (currentLogoId != _player.LogoId) {
                hasData = true;
            }

            return hasData;
        }

        protected override void Init() {
            _api = Core.main.API.user;
            _moss = Core.main.moss;
            _player = Core.main.player;
            _allButtons = GetComponent<EnableAllButtons>();
            // The API, moss client, player and button helper are set before base.Init, and the
            // field limits after it.
            base.Init();
            SetInputFieldsCharLimits();
        }

        private void SetInputFieldsCharLimits() {
            inputName.characterLimit = playerNameCharLimit;
            inputClubName.characterLimit = clubNameCharLimit;
        }

        public void OnExitButtonClick() {
            // With changes pending, leaving goes through a confirm popup whose OK discards them;
            // otherwise it goes home at once.
            if(AsDataChanged()) {
                PopUpOkCancel popUp = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("exit_w_saving"), MultiLangText.Translate("exit_w_saving_confirm")) as PopUpOkCancel;
                popUp.OnOkEvent += ExitWithoutSaving;
            }
            else {
                homeController.BackHome();
            }
        }

        public void OnKeeperButtonClick() {
            // Same check as on exit, but OK goes to the goalkeeper screen.
            if(AsDataChanged()) {
                PopUpOkCancel popUp = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("exit_w_saving"), MultiLangText.Translate("exit_w_saving_confirm")) as PopUpOkCancel;
                popUp.OnOkEvent += GoToKeeperWithoutSaving;
            }
            else {
                homeController.NavigateTo(ScreenTypes.GoalKeeper);
            }
        }
        private void GoToKeeperWithoutSaving(IPopup p) {
            homeController.NavigateTo(ScreenTypes.GoalKeeper);
        }

        private void ExitWithoutSaving(IPopup p) {
            homeController.BackHome();
        }

        public void OnSaveButtonClick() {
            // Saving starts when this popup closes, not from a separate OK event.
            _popUp = Core.notify.Show(NotifyType.Warning, string.Empty, MultiLangText.Translate("generic_confirmation"), false);
            _popUp.OnCloseEvent += OnSave;
        }

        public void OnLogoButtonClick() {
            // Any popup still held in _popUp is hidden before the logo picker opens.
            if (_popUp != null)
                _popUp.Hide();
            
            logoPopup.Show(this);
            // The handlers are removed before adding, so reopening the picker does not stack them.
            logoPopup.OnChangedEvent -= OnLogochanged;
            logoPopup.OnChangedEvent += OnLogochanged;

            logoPopup.OnCloseEvent -= OnLogoClose;
            logoPopup.OnCloseEvent += OnLogoClose;
        }

        private void OnLogochanged(IPopup obj) {
            // A logo change refreshes every field from the player data, which replaces typed but
            // unsaved edits and resets the pending logo id.
            UpdatePlayerData();
        }

        private void OnLogoClose(IPopup obj) {
        }

        public void OnStatusButtonClick() {

        }

        public void OnMuseumButtonClick() {

        }

        public void OnDeleteButtonClick() {
            PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, string.Empty, MultiLangText.Translate("delete_profile_warning")) as PopUpOkCancel;
            // Account deletion runs only after OK, and a successful reply disconnects from moss.
            popup.OnOkEvent += p => {
                _moss.AccountDelete(OnDeleteAccCallback);
            };
        }

        private void OnDeleteAccCallback(GenericResponseVO data) {
            // Code 0 means success; other codes do nothing.
            if (data.code == 0) {
                _moss.Disconnect();

                
            }
            else {

            }
        }

        public void OnLogoutButtonClick() {
            PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("logout"), MultiLangText.Translate("logout_confirm")) as PopUpOkCancel;
            // Logout disconnects from moss once the warning popup is confirmed.
            popup.OnOkEvent += p => {
                _moss.Disconnect();
            };
        }

    }
}
