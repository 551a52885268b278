/*
 * Join response whose data is a nested tournament list response.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class TournamentAddPlayerResponseVO
    {

        public int code;
        public TournamentListResponseVO data;
    }
}
