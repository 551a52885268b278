/*
 * Sponsor change response that carries only a status code.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class SponsorUpdateResponseVO
    {
        public int code;
    }
}
