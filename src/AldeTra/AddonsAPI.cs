/*
 * Gives the game one place to ask for the user's addons, change stadium seats, and buy addons,
 * shoes or equipment. Every method passes its arguments and callback straight to the MossPQ
 * service. The constructor stores its controller, player and addon arrays, but none of the methods
 * shown read them.
 */
using System;
using UnityEngine.Events;

namespace AldeTra
{
    public class AddonsAPI
    {
        private ApiController _controller;
        private PlayerController _player;
        private AddonModel[] _addons;
        private AddonModel[] _shoes;
        private AddonModel[] _equipment;
        private MossPQ _moss;
        
        public AddonsAPI(ApiController controller, PlayerController player, PlayerModel data, AddonModel[] addons, AddonModel[] shoes, AddonModel[] equipment)
        {
            _controller = controller;
            _player = player;
            _addons = addons;
            _equipment = equipment;
            _shoes = shoes;
            
            // The service is read from Core.main once, so this object keeps using whichever MossPQ
            // instance Core.main held when it was built.
            _moss = Core.main.moss;
        }

        public void GetUserAddons()
        {
            // No callback is passed here, so whatever the service returns is handled inside MossPQ
            // and not by the caller.
            _moss.UserGetAddons();
        }

        public void AddStadiumSeats(int stadiumId, Action<StadiumUpdateResponseVO> callback)
        {
            _moss.AddStadiumSeats(stadiumId, callback);
        }

        public void RemoveStadiumSeats(int seats, Action<StadiumUpdateResponseVO> callback)
        {
            // The argument is passed through as it is: although it is named seats here, it fills
            // the same position that AddStadiumSeats fills with a stadium id.
            _moss.RemoveStadiumSeats(seats, callback);
        }
        
        
        
        
        public void BuyAddon(string id_addon, Action<BuyAddonResponseVO> callback)
        {
            _moss.BuyAddon(id_addon, callback);
        }

        public void BuyAddonShoes(string id_shoes, Action<BuyAddonResponseVO> callback)
        {
            _moss.BuyAddonShoes(id_shoes, callback);
        }

        public void BuyAddonEquipment(string id_equipment, Action<BuyAddonResponseVO> callback)
        {
            _moss.BuyAddonEquipment(id_equipment, callback);
        }
    }
}
