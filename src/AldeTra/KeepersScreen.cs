/*
 * Lists goalkeepers from game data, previews the selected one and lets the player sign a keeper.
 * Show fetches credits, subscribes to player data updates and rebuilds the list; every later data
 * refresh rebuilds it again, and Hide drops the subscription. The list's create event highlights
 * and previews the player's current keeper. Its selection event previews the chosen keeper and
 * decides whether buying is allowed. BuyClick fills the sign popup, and BuyConfirm, which reads
 * the _pop set by BuyClick, sends the chosen keeper id to the API.
 */
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra {

    public class KeepersScreen : ScreenViewBase, IScreenView {
        public Button buyButton;
        public GenericList list;
        
        private GoalkeeperAPI _api;
        private PlayerController _player;
        private KeeperModel[] _keepers;
        private KeeperPreviewer keepersPreview;
        private TransitionBase[] _transitions;
        private SignKeeperPopup _pop;
        private MossPQ _moss;


        protected override void Init() {
            base.Init();
            _api = Core.main.API.keepers;
            _player = Core.main.player;
            _keepers = Core.main.gameData.goalkeeper;
            _moss = Core.main.moss;

            keepersPreview = GetComponentInChildren<KeeperPreviewer>(true);
            _transitions = keepersPreview.GetComponentsInChildren<TransitionBase>(true);

            list.SelectedItemEvent += OnItemSelected;
            list.CreateListItemEvent += OnCreateListItem;
        }

        private void OnCreateListItem(GenericList list, ListItem item) {
            KeeperModel keeper = item.Data as KeeperModel;
            // Only the player's current keeper is highlighted, and the preview starts on it while
            // the list is being built.
            if (keeper.id == _player.KeeperId) {
                item.SetHighlight(list.TextHighlightColor);

                var equipmentId = _player.GetEquipmentId();
                keepersPreview.SetData(keeper.id, keeper.id_type - 1, keeper.name,StringUtil.FormatCredits(keeper.level.weekly_wage.ToString()) + MultiLangText.Translate("week"), equipmentId);
            }
        }

        private void OnItemSelected(ListItem item) {
            KeeperModel keeper = item.Data as KeeperModel;

            var equipmentId = _player.GetEquipmentId();
            keepersPreview.SetData(keeper.id, keeper.id_type - 1, keeper.name, StringUtil.FormatCredits(keeper.level.weekly_wage.ToString()) + MultiLangText.Translate("week"), equipmentId);
            // Buying needs the signing price plus one week's wage to be zero or less, or covered
            // by credits, and the keeper must not already be the player's. Example: price 500,
            // wage 100 and credits 550 give 600 > 550, so the button stays off.
            buyButton.interactable = (keeper.level.price_min + keeper.level.weekly_wage <= 0 || _player.Credits >= keeper.level.price_min + keeper.level.weekly_wage) && _player.KeeperId != keeper.id;
        }

        public override void Hide() {
            if(_player) {
                _player.OnUserDataUpdated -= OnUserDataUpdated;
            }

            base.Hide();
        }

        public override void Show() {
            base.Show();

            Core.main.moss.GetUserCredits(Core.main.player.GetCredits_callback);
            _player.OnUserDataUpdated += OnUserDataUpdated;

            for(int i = 0; i < _transitions.Length; i++) {
                _transitions[i].Play();
            }

            LoadList();
        }

        private void OnUserDataUpdated(bool success) {
            if(success) {
                LoadList();
                // Once the player holds a keeper (id above zero), the goalkeeper lockdown flag is
                // lifted.
                if (HomeController.GoalkeeperLockdown && _player.KeeperId > 0)
                    HomeController.GoalkeeperLockdown = false;
            }
        }

        protected void LoadList() {
            // A new list has no selection, so buying waits for a keeper to be picked again.
            buyButton.interactable = false;
            list.DestroyCurrentList();
            list.CreateList(_keepers);
        }

        public void OpenHelp() {
            // Popup slot 1 holds the help popup and slot 0 the sign popup; each is used only when
            // its component is found.
            HelpPopup helpPopup = popupPanels[1].GetComponent<HelpPopup>();
            if(helpPopup) {
                helpPopup.Show();
                helpPopup.SetData(Core.locale.EquipmentHelp);
            }
        }

        public void BuyClick() {
            
            KeeperModel keeper = list.selectedItem as KeeperModel;
            _pop = popupPanels[0].GetComponent<SignKeeperPopup>();
            if (_pop) {
            	_pop.Show();
            	_pop.SetData(keeper.name, StringUtil.FormatCredits(keeper.level.price_min.ToString()),  StringUtil.FormatCredits(keeper.level.weekly_wage.ToString()));
            }
        }

        public void BuyConfirm() {
            _pop.Hide();
            KeeperModel keeper = list.selectedItem as KeeperModel;
            _api.UpdateMyGoalkeeeper(keeper.id);
        }
    }
}
