/*
 * Standings response: a status code plus tournament player entries.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class TournamentStandingsResponseVO
    {
        public int code;
        public UsersInTournamentVO[] data;
    }
}
