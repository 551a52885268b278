/*
 * Head-to-head stats response: a status code plus the versus stats.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class UserVsResponseVO {
		public int code;
		public VersusStatsVO data;
	}
}
