/*
 * A store tab that lists one catalogue of items the player can buy, marks the ones the player
 * already owns, previews the selected item and sends purchases. The type field chooses the
 * catalogue: addons, equipment or shoes. Show subscribes to the player's data-updated event and
 * calls that handler at once. The handler copies the three catalogues from game data and rebuilds
 * the list through LoadList. The list then calls back for each created item to highlight owned
 * entries, and for each selection to refresh the preview. Buy results go to the player controller,
 * and Hide drops the subscription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
	public class AddonStoreView : SubScreenView {

		/// <summary>
		/// Decides which catalogue LoadList builds, which ownership check runs per created item,
		/// which preview a selection shows and which buy request is sent. A value other than Addon,
		/// Equipment or Shoe makes all four do nothing.
		/// </summary>
		public GameItemType type;
		public Button buyButton;

		public GenericList list;

		private MossPQ _moss;

		protected ApiController _api;
		protected PlayerController _player;

		/// <summary>
		/// These three arrays are overwritten from game data on every successful user-data update,
		/// and LoadList reads only the one matching type.
		/// </summary>
		protected AddonModel[] _addons;
		protected AddonModel[] _shoes;
		protected AddonModel[] _equipment;

		/// <summary>
		/// Found in Init among children, inactive ones included. The Equipment paths cast it to
		/// KeeperPreviewer and call it directly, so for that type the child previewer needs to be a
		/// KeeperPreviewer.
		/// </summary>
		protected ImagePreviewer _imagePreview;


		/// <summary>
		/// Wires the button and list events and caches the controllers from Core.main. Show and
		/// Hide rely on these fields, so Init has to run first.
		/// </summary>
		protected override void Init ()
		{
			base.Init ();
			buyButton.onClick.AddListener (OnBuyClick);
			_imagePreview = GetComponentInChildren<ImagePreviewer> (true);
			list.SelectedItemEvent += OnItemSelected;
			list.CreateListItemEvent += OnCreateListItem;

			_api = Core.main.API;
			_player = Core.main.player;
			_moss = Core.main.moss;
		}

		public override void Show ()
		{
			Log.doLog (this + "SHOW!!!!");
			base.Show ();
			// Subscribing here and calling the handler with true straight after builds the list as
			// soon as the tab opens, without waiting for the next data update.
			_player.OnUserDataUpdated += OnUserDataUpdated;
			Log.doLog("_player.OnUserDataUpdated += OnUserDataUpdated;");
			// Re-enabled on every show.
			buyButton.interactable = true;

			OnUserDataUpdated (true);
		}

		public override void Hide ()
		{
			Log.doLog (this + "HIDE!!!!");
			base.Hide ();
			// Only unsubscribes when the Unity object test passes, which skips a controller that
			// was never assigned or has been destroyed.
			if (_player) {
                Log.doLog("_player.OnUserDataUpdated -= OnUserDataUpdated;");
                _player.OnUserDataUpdated -= OnUserDataUpdated;
			}
		}

		void OnUserDataUpdated (bool success)
		{
			Log.doLog ("OnUserDataUpdated: " + success);
			// On failure the previous catalogues and list stay as they were.
			if (success) {
				_addons = Core.main.gameData.addons;
				_equipment = Core.main.gameData.addons_equipment;
				_shoes = Core.main.gameData.addons_shoes;
				LoadList ();
			} else {
				Log.doLog ("error updating data!");
			}
		}

		/// <summary>
		/// Ownership is matched on id_addon_type rather than id, and only counts when quantity is
		/// above zero. Example: the player owns type 3 with quantity 5; the row whose id_addon_type
		/// is 3 is highlighted and the preview reads "remaining_games: 5". Every match overwrites
		/// the preview, so the last owned row created is the one previewed.
		/// </summary>
		void ValidateItem_Addon (GenericList list, ListItem item)
		{
			AddonModel model = (item.Data as AddonModel);
			AddonResponseModel[] userAddons = _player.Addons;

			if (userAddons == null) {
				return;
			}

			for (int j = 0; j < userAddons.Length; j++) {
				if (model.id_addon_type == userAddons [j].id_addon_type && userAddons [j].quantity > 0) {
					int img_id = -1;
					item.SetHighlight (list.TextHighlightColor);
					// TryParse writes 0 on failure, so an unparsable image_id reaches SetData as
					// 0, not -1.
					int.TryParse (model.image_id, out img_id);
					
					_imagePreview.SetData (model.id_addon_type, model.name, MultiLangText.Translate ("remaining_games") + ": " + userAddons [j].quantity, img_id);	
				}
			}
		}

		/// <summary>
		/// Highlights only the row whose numeric id equals the player's current equipment id. A row
		/// with a non-numeric id is never highlighted.
		/// </summary>
		void ValidateItem_Equip (GenericList list, ListItem item)
		{
			AddonModel model = (item.Data as AddonModel);
			int eq_id = _player.GetEquipmentId ();
			int item_id = -1;
			int img_id = -1;

			if (Int32.TryParse (model.id, out item_id)) {
				if (item_id == eq_id) {
					item.SetHighlight (list.TextHighlightColor);
					int.TryParse(model.image_id, out img_id);

					_imagePreview.SetData (eq_id, model.name, MultiLangText.Translate ("actual") + ": " + model.name, img_id);	
				}
			}
		}

		/// <summary>
		/// Only the first entry of the player's shoes is compared, so at most one shoe row is
		/// highlighted.
		/// </summary>
		void ValidateItem_Shoe (GenericList list, ListItem item)
		{
			AddonModel model = (item.Data as AddonModel);
			ShoeResponseModel[] userShoes = _player.Shoes;

			if (userShoes != null && userShoes.Length > 0) {
				int shoeId = -1;
				int img_id = -1;
				if (Int32.TryParse (model.id, out shoeId)) {
					if(shoeId == userShoes[0].id){
						item.SetHighlight (list.TextHighlightColor);
						int.TryParse(model.image_id, out img_id);

						_imagePreview.SetData (shoeId, model.name, MultiLangText.Translate ("remaining_games") + ": " + userShoes[0].quantity, img_id);	
					}
				}
			}
		}


		/// <summary>
		/// Raised by the list for each item it creates. It dispatches on type to the matching
		/// ownership check.
		/// </summary>
		protected virtual void OnCreateListItem (GenericList list, ListItem item)
		{
			switch (type) {
			case GameItemType.Addon:
				ValidateItem_Addon (list, item);
				break;
			case GameItemType.Equipment:
				ValidateItem_Equip (list, item);
				break;
			case GameItemType.Shoe:
				ValidateItem_Shoe (list, item);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Reads the model from list.selectedItem rather than from the item argument, but uses the
		/// argument's highlight state to decide whether to look up an owned quantity.
		/// </summary>
		protected virtual void OnItemSelected (ListItem item)
		{
			AddonModel model = (list.selectedItem as AddonModel);
			int item_id = -1;
			int img_id = -1;
			Int32.TryParse(model.id, out item_id);
			Int32.TryParse (model.image_id, out img_id);

			switch (type) {
			case GameItemType.Addon:
				int quantity = 0;
				// For addons the preview id is the addon type, not the parsed id. The quantity
				// stays 0 unless the row is highlighted, that is, owned. The parse of model.id
				// only gates the search; its result is not used.
				item_id = model.id_addon_type;
				if (item.IsHighlight) {
					AddonResponseModel[] userAddons = _player.Addons;

					int parsed_id;
					if (userAddons != null){
						if(Int32.TryParse(model.id, out parsed_id)){
							for (int j = 0; j < userAddons.Length; j++) {
								if (userAddons[j].id_addon_type == item_id) {
									quantity = userAddons[j].quantity;
									break;
								}
							}
						}
					}
				}

				_imagePreview.SetData (item_id, model.name, MultiLangText.Translate ("remaining_games") + ": " + quantity, img_id);
				break;
			case GameItemType.Equipment:
				// Shows the player's keeper wearing the selected equipment. The caption names the
				// catalogue entry found by the parsed id, or stays empty when none is found. The
				// last argument is the id parsed from model.id, which is 0 when parsing fails.
				KeeperModel keeper = Core.main.gameData.GetKeeperById (_player.KeeperId);

				int equipmentId;
				Int32.TryParse(model.id, out equipmentId);
				AddonModel selectedEquipment = Core.main.gameData.GetEquipmentById (equipmentId);

				(_imagePreview as KeeperPreviewer).SetData (keeper.id, keeper.id_type - 1, model.name, MultiLangText.Translate ("actual") + ": " + (selectedEquipment != null ? selectedEquipment.name : string.Empty), item_id);
				break;
			case GameItemType.Shoe:
				int shoeQuantity = 0;
				// This searches all of the player's shoes by id, unlike the highlight check, which
				// looks only at the first. item_id is parsed again here, so the preview id is the
				// shoe id.
				if (item.IsHighlight) {
					ShoeResponseModel[] userShoes = _player.Shoes;

					if (userShoes != null) {
						if(Int32.TryParse(model.id, out item_id)){
							for (int j = 0; j < userShoes.Length; j++) {
								if (userShoes[j].id == item_id) {
									shoeQuantity = userShoes[j].quantity;
									break;
								}
							}
						}
					}
				}
				_imagePreview.SetData (item_id, model.name, MultiLangText.Translate ("remaining_games") + ": " + shoeQuantity, img_id);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// The old rows are destroyed first so a refresh does not stack a second list on the first.
		/// </summary>
		protected void LoadList ()
		{
			list.DestroyCurrentList ();
			Log.doLog ("loadlist: " + type);
			switch (type) {
			case GameItemType.Addon:				
				list.CreateList (_addons);
				break;
			case GameItemType.Equipment:
				list.CreateList (_equipment);
				// Equipment also resets the preview to what the player currently wears. That is
				// the first entry of Equipments, or id 1 when the player has none. If that id is
				// missing from the catalogue, the name is empty and "1" is passed as the id.
				KeeperModel keeper = Core.main.gameData.GetKeeperById (_player.KeeperId);

				int equipmentId;
				bool useDefault = _player.Equipments == null || _player.Equipments.Length == 0;
				if(useDefault){
					equipmentId = 1;
				}else{
					equipmentId = _player.Equipments[0].id;
				}

				AddonModel currentEquipment = Core.main.gameData.GetEquipmentById (equipmentId);

				(_imagePreview as KeeperPreviewer).SetData (keeper.id, keeper.id_type - 1, currentEquipment != null ? currentEquipment.name : string.Empty, MultiLangText.Translate ("actual") + ": " + (currentEquipment != null ? currentEquipment.name : string.Empty), currentEquipment != null ? currentEquipment.id : "1");
				break;
			case GameItemType.Shoe:
				list.CreateList (_shoes);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Needs an item to be selected, since the id is read straight off list.selectedItem. The
		/// catalogue id is sent as the string it is stored as.
		/// </summary>
		public void OnBuyClick ()
		{
			switch (type) {
			case GameItemType.Addon:
				_api.addon.BuyAddon ((list.selectedItem as AddonModel).id, OnBuyAddonCallback);
				break;
			case GameItemType.Shoe:
				_api.addon.BuyAddonShoes ((list.selectedItem as AddonModel).id, OnBuyShoesCallback);
				break;
			case GameItemType.Equipment:
				_api.addon.BuyAddonEquipment ((list.selectedItem as AddonModel).id, OnBuyEquipmentCallback);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// On success this plays the buy sound, shows a notice, passes the returned raw data to the
		/// player controller and sets local credits from the response. The shoe and equipment
		/// callbacks below differ only in which raw field they pass, and all three pass it to
		/// GetUserAddons_callback.
		/// </summary>
		void OnBuyAddonCallback (BuyAddonResponseVO response)
		{
			if (response.sucess) {
				AudioManager.PlaySound ("buy");
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_success"));
				_player.GetUserAddons_callback (response.rawAddonData);				
				Core.main.player.UpdateLocalCredits (response.data.credits);
			} else {
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_failed"));
			}
		}

		void OnBuyShoesCallback (BuyAddonResponseVO response)
		{
			if (response.sucess) {
				AudioManager.PlaySound ("buy");
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_success"));
				_player.GetUserAddons_callback (response.rawShoeData);				
				Core.main.player.UpdateLocalCredits (response.data.credits);
			} else {
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_failed"));
			}
		}

		void OnBuyEquipmentCallback (BuyAddonResponseVO response)
		{
			if (response.sucess) {
				AudioManager.PlaySound ("buy");
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_success"));
				_player.GetUserAddons_callback (response.rawEquipmentData);				
				Core.main.player.UpdateLocalCredits (response.data.credits);
			} else {
				Core.notify.Show (NotifyType.Info, MultiLangText.Translate ("purchase"), MultiLangText.Translate ("purchase_failed"));
			}
		}
	}
}
