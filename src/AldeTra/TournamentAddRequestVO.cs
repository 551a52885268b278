/*
 * Request that creates a tournament from a name, a date held as a long, a buy-in, a player cap and
 * a password.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class TournamentAddRequestVO
    {
        public string name;
        public long date;
        public int buyin;
        public int maxPlayers;
        public string password;
    }
}
