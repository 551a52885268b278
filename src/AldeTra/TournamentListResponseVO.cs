/*
 * Tournament list with credits. UpdateTimeToCurrentZone asks each tournament in data to convert
 * its times, so data must be non-null.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class TournamentListResponseVO
    {
        public int code;
        public int credits;
        public TournamentVO[] data;

        public void UpdateTimeToCurrentZone()
        {
            for (int i = 0; i < data.Length; i++)
        {
            data[i].UpdateToCurrentTimeZone();
        }
        }
    }
}
