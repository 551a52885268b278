/*
 * Lists sponsor contracts, gets the user's current sponsor, and changes the sponsor, all through
 * the MossPQ service.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class SponsorsAPI
    {
        private PlayerController _player;
        private MossPQ _moss;
        
        public SponsorsAPI(PlayerController player)
        {
            _player = player;
            _moss = Core.main.moss;
        }
        
        public void GetContracts(Action<SponsorsListResponseVO> callback)
        {
            _moss.SponsorsList(callback);
        }
        
        public void MySponsor(Action<SponsorUserResponseVO> callback)
        {
            _moss.SponsorsUser(callback);
        }
		
        public void UpdateSponsor(int id_sponsor)
        {
            // No caller callback is taken here. The result goes to
            // PlayerController.UpdateSponsor_callback, which decides what happens next.
            _moss.SponsorsUpdate(id_sponsor, _player.UpdateSponsor_callback);
        }
    }
}
