/*
 * User stats response: a status code plus the stats data.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class UserStatsResponseVO {
		public int code;
		public UserStatsVO data;
	}
}
