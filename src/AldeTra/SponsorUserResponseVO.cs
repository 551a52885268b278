/*
 * Current sponsor response: a status code plus the sponsor id, contract time, remaining duration
 * and fee.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class SponsorUserResponseVO
	{
		public int code;
        public SponsorUserVO data;
	}

    [Serializable]
    public class SponsorUserVO
    {
        public int id_sponsor;
        public int contract_time;
        public int duration_left;
        public int fee;
    }
}
