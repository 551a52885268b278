/*
 * Lists, creates, joins and leaves tournaments through the MossPQ service. Calls that only read
 * data take the caller's callback. Create, leave and join send their results to fixed
 * PlayerController callbacks, so the player object handles what follows those changes.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class TournamentAPI
    {
        private PlayerController _player;
        private MossPQ _moss;
        
        public TournamentAPI(PlayerController player, PlayerModel data)
        {
            _player = player;
            _moss = Core.main.moss;
        }

        public void GetTournamentList(Action<TournamentListResponseVO> callback)
        {
            _moss.TournamentList(callback);
        }
        
        
        public void GetPastTournaments(Action<TournamentListResponseVO> callback)
        {
            _moss.TournamentPastList(callback);
        }

        public void GetRegisteredPlayers(int tournamentId, string password, Action<TournamentDetailsResponseVO> callback)
        {
            // The password is sent with the tournament id, so private tournaments can be read when
            // the caller supplies their password.
            _moss.TournamentRegisteredPlayers(tournamentId, password, callback);
        }

        public void GetTournamentStandings(int id_tour, Action<TournamentStandingsResponseVO> callback)
        {
            // The MossPQ method name is spelled TournamentStadingsList and is called as it stands.
            _moss.TournamentStadingsList(id_tour, callback);
        }

        public void CreateTournament(string name, string selectedDate, int buyin, int maxPlayers, string password)
        {
            // The date is sent as the string the caller chose. The buy-in and player limit are
            // passed on unchanged.
            _moss.TournamentCreate(name, selectedDate, buyin, maxPlayers, password, _player.CreateTournament_Callback);
        }
        public void LeaveTournament(int id_tour)
        {
            _moss.TournamentRemovePlayer(id_tour, _player.LeaveTournament_callback);
        }

        public void JoinTournament(int id_tour)
        {
            _moss.TournamentAddPlayer(id_tour, _player.JoinTournament_callback);
        }
    }
}
