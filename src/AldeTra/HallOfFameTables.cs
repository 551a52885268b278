/*
 * Hall-of-fame tables as bit flags; each member is its own bit, so Played | Goals gives 1 + 4 = 5.
 */
#pragma warning disable

using System;

namespace AldeTra
{
    [Flags]
    public enum HallOfFameTables
    {
        Played = 1,
        Won = 2,
        Goals = 4,
        Associate = 8
    }
}
