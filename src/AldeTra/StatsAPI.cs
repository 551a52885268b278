/*
 * Gets stats, financial data, league tables, past seasons, team news and museum data from the
 * MossPQ service. Most methods pass the caller's callback through. GetUserStats instead sends its
 * result to PlayerController.StatsReceived_callback, so the player object handles the overall team
 * stats. The comment above each method names the screen it serves.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class StatsAPI
    {
        private ApiController _controller;
        private PlayerController _player;
        private MossPQ _moss;
        
        public StatsAPI(ApiController controller, PlayerController player)
        {
            _controller = controller;
            _player = player;
            _moss = Core.main.moss;
        }
        
        public void GetUserStats()
        {
            // No callback is taken here, so anyone waiting for these stats has to get them through
            // the player controller.
            _moss.TeamOverallStats(_player.StatsReceived_callback);
        }
        
        /** Ops -> Financials **/
        public void GetFinancials(Action<GetFinancialsResponseVO> callback)
        {
            _moss.UserGetFinancials(callback);
        }
		
        /** Players Page -> Stats **/
        public void GetChampionShipTable(int id_division, string id_season, int id_page, Action<ChampionshipTableResponseVO> callback)
        {
            // Division, season and page together pick one page of one table. The season is passed
            // as a string and the other two as ints.
            _moss.TeamChampionshipTable(id_division, id_season, id_page, callback);
        }
        
        /** Players Page -> Stats -> Past seasons **/
        public void GetPastSeasons(Action<PastSeasonsResponseVO> callback)
        {
            _moss.PastSeasons(callback);
        }
        
        /** Club Page -> News **/
        public void GetTeamNews(Action<TeamNewsResponseVO> callback)
        {
            _moss.GetTeamNews(callback);
        }
        
        /** Club Page -> Museum **/
        public void GetMuseum(Action<MuseumResponseVO> callback)
        {
            _moss.TeamMuseum(callback);
        }
    }
}
