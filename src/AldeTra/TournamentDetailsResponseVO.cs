/*
 * Tournament player list response. SetData must run after data is filled, because it derives
 * registeredPlayers and alreadyRegistered from it.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class TournamentDetailsResponseVO
    {
        public int code;
        public int registeredPlayers = 0;
        public int alreadyRegistered = 0;
        public UsersInTournamentVO[] data;

        public void SetData()
        {
            registeredPlayers = data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                // alreadyRegistered becomes 1 at the first entry that matches the local player,
                // and is never reset.
                if (data[i].id_user == Core.main.player.UserID)
                {
                    alreadyRegistered = 1;
                    break;
                }
            }
        }
    }
}
