/*
 * Training stats response: a status code plus the nested stats.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class TrainingStatsResponseVO {
		public int code;
		public TrainingStatsInnerResponseVO data;
	}
}
