/*
 * The stadium screen shows capacity and associates and lists seat packages to buy, with a preview
 * of the enlarged stadium. It also lets the player remove seats down to a floor of 300. Buying
 * goes through a selection, then OpenConfirmDialog, then the popup's BuildEvent, then
 * UpdateStadium, which sends AddStadiumSeats. Removing goes through OpenRemoveSeatsPanel, then
 * OnSeatsRemoveDefined, then the popup's confirmation, then RemoveSeats. Show subscribes to list
 * selection and user-data updates, and OnDisable undoes both and clears the list.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra
{
    public class StadiumScreen : ScreenViewBase, IScreenView
    {
        public GenericList StadiumAddonList;
        public PairedLabel Capacity;
        public PairedLabel Associates;
        public StadiumPreview StadiumPreview;
        public ConfirmBuildPopUp ConfirmPopUp;
        public Text TipIncrease;
        public Button BuildButton;
        public Button removeButton;
        public InputSeatsRemovePanel seatsRemovePanel;
        /// <summary>
        /// Credits charged per removed seat.
        /// </summary>
        public int seatRemoveCost = 2;

        private PlayerController _player;
        private AddonsAPI _api;
        private StadiumAddons _item;
        /// <summary>
        /// Holds the count chosen in the remove panel until the confirm popup calls RemoveSeats.
        /// </summary>
        private int _seatsToRemove;

        public override void Show()
        {
            base.Show();
            Core.main.moss.GetUserCredits (Core.main.player.GetCredits_callback);

            StadiumAddonList.SelectedItemEvent += OnItemSelected;
            _player.OnUserDataUpdated += OnDataUpdated;
            StadiumAddonList.CreateList(Core.main.gameData.stadium_addons);
            // Stays disabled until a package the player can afford is selected.
            BuildButton.interactable = false;
            StadiumPreview.BuildStadium();
            UpdateData();
        }

        /// <summary>
        /// The fields are set before base.Init, so they are already in place for anything that runs
        /// inside it.
        /// </summary>
        protected override void Init ()
        {
            _api = Core.main.API.addon;
            _player = Core.main.player;
            base.Init ();
        }

        void OnDataUpdated(bool success){
            if (success){
                UpdateData ();
            }
        }

        void OnItemSelected (ListItem item){
            _item = StadiumAddonList.selectedItem as StadiumAddons;
            if (_item != null) {
                // Build is enabled only when credits cover the price. The preview combines the
                // player's current stadium level with the package's seats.
                BuildButton.interactable = _player.Credits >= _item.price;
                StadiumPreview.BuildStadium(_player.StadiumLevel, _item.seats);
            }
        }

        void UpdateData(){
            Capacity.SetValue(StringUtil.FormatNumbers(_player.StadiumCapacity) + " " + Core.locale["spectators"]);
            Associates.SetValue(_player.Associates.ToString());
            string tip = Core.locale["tip_increase"] + " " + StringUtil.FormatNumbers(_player.CapacityUpgradeMissing) + " " + Core.locale["seats"];
            // Below 100000 spectators the tip shows how many seats are missing for the next
            // upgrade. At or above it, a maximum-capacity message is shown instead.
            TipIncrease.text = _player.StadiumCapacity < 100000 ? tip : Core.locale["board_max_capacity"];
            // Removal needs credits for at least 100 seats, which is 200 at the default cost of 2,
            // and a capacity other than exactly 300, the floor.
            if (_player.Credits < (100 * seatRemoveCost) || _player.StadiumCapacity == 300) {
                removeButton.interactable = false;
            } else {
                removeButton.interactable = true;
            }
        }

        void OnDisable(){
            // Skips cleanup when Core or the player controller is gone, as can happen during
            // teardown.
            if (!Core.IsSet || !_player) return;

            StadiumAddonList.DestroyCurrentList();
            StadiumAddonList.SelectedItemEvent -= OnItemSelected;
            _player.OnUserDataUpdated -= OnDataUpdated;
            ConfirmPopUp.BuildEvent -= UpdateStadium;
        }

        public void UpdateStadium(){
            // Detaches itself first, so each confirmation sends at most one request. With no
            // package selected, nothing is sent.
            ConfirmPopUp.BuildEvent -= UpdateStadium;
            if (_item != null){
                _api.AddStadiumSeats(_item.id, _player.StadiumUpdateCallback);
            }
        }

        public void OpenConfirmDialog(){
            ConfirmPopUp.Show ();
            // Reads _item directly, so a package has to be selected before this runs. The plain
            // assignment replaces any earlier BuildEvent handler.
            ConfirmPopUp.SetData (_item.seats, _item.price);
            ConfirmPopUp.BuildEvent = UpdateStadium;
        }

        public void CloseRemoveSeatsPanel(){
            seatsRemovePanel.Hide ();
        }

        public void OpenRemoveSeatsPanel(){
            // The most the panel offers is capacity minus the 300-seat floor. Example: 1000 seats
            // allows up to 700.
            seatsRemovePanel.Show (Core.main.player.Credits, Core.main.player.StadiumCapacity - 300, seatRemoveCost);
            seatsRemovePanel.RemoveSeatsEvent = OnSeatsRemoveDefined;
        }

        void OnSeatsRemoveDefined(int seats){
            // Zero seats means nothing to do; the panel stays open and keeps this handler.
            if (seats == 0)
            {
                return;
            }
            // One-shot handler: detached on every answer but zero.
            seatsRemovePanel.RemoveSeatsEvent -= OnSeatsRemoveDefined;

            CloseRemoveSeatsPanel();
            _seatsToRemove = seats;

            // Example: 50 seats at a cost of 2 is 100 credits.
            int priceSeats = seats * seatRemoveCost;

            if ((Core.main.player.StadiumCapacity - 300) >= seats && Core.main.player.Credits >= priceSeats){
                ConfirmPopUp.Show ();
                // The seat count is passed as a negative number so the popup shows a removal, and
                // its BuildEvent now runs RemoveSeats.
                ConfirmPopUp.SetData (seats*-1, priceSeats);
                ConfirmPopUp.BuildEvent = RemoveSeats;
            } else {
                
                IPopup notify;
                // The seat check comes first, so when both checks fail only the seats error is
                // shown.
                if((Core.main.player.StadiumCapacity - 300) < seats){
                    notify = Core.notify.Show(NotifyType.Info,string.Empty, MultiLangText.Translate("remove_seats_error_seats"));
                }
                else if(Core.main.player.Credits < priceSeats){
                    notify = Core.notify.Show(NotifyType.Info,string.Empty, MultiLangText.Translate("error_credits"));
                }
            }
        }

        public void RemoveSeats(){
            // Sends the count stored by OnSeatsRemoveDefined.
            _api.RemoveStadiumSeats (_seatsToRemove, Core.main.player.StadiumUpdateCallback);
        }
    }
}
