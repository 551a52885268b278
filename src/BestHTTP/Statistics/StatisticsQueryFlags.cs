/*
 * Byte flags choosing which statistics to query; combine them with bitwise OR.
 */
#pragma warning disable

using System;

namespace BestHTTP.Statistics
{
    [System.Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 0x01,
        Cache = 0x02,
        Cookies = 0x04,

        /// <summary>
        /// All is 0xFF, so it sets every bit, including bits beyond the three named flags.
        /// </summary>
        All = 0xFF
    }
}
