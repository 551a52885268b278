/*
 * User training totals for scored, sequence and total, and a response that wraps them with a
 * status code.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class TrainingStatsUserInnerResponseVO {
		public int training_scored;
		public int training_sequence;
		public int training_total;
	}
	
	[Serializable]
	public class TrainingStatsUserResponseVO {
		public int code;
		public TrainingStatsUserInnerResponseVO data;
	}
}
