/*
 * Request for head-to-head stats against an opponent in a season.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class UserVsRequestVO {
		public string id_opponent;
		public string id_season;
	}
}
