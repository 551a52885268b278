/*
 * Gets the home screen data, hall of fame tables and news, from the MossPQ service by forwarding
 * each callback unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class HomeAPI
    {
        private ApiController _controller;
        private PlayerController _player;
        private MossPQ _moss;
        
        public HomeAPI(ApiController controller, PlayerController player)
        {
            _controller = controller;
            _player = player;
            _moss = Core.main.moss;

        }
        
        public void GetHallOfFame(HallOfFameTables[] tableIds, System.Action<HallOfFameResponseVO> callback)
        {
            // The array of table ids is sent in a single request, so one response covers every
            // table asked for.
            _moss.HallOfFame(tableIds, callback);
        }
        public void GetHomeNews(Action<HomeNewsResponseVO> callback)
        {
            _moss.HomeNews(callback);
        }
    }
}
