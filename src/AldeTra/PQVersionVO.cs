/*
 * Holds a single integer version number from serialized data.
 */
using System;
namespace AldeTra
{
    [Serializable]
    public class PQVersionVO
    {
        public int version;
    }
}
