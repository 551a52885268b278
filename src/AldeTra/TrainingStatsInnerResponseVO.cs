/*
 * Training stats: the user's own totals plus ranking lists for scored, sequence and efficiency.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class TrainingStatsInnerResponseVO {
		public TrainingStatsUserInnerResponseVO userStats;
		public RankTrainingStatsVO[] scoredR;
		public RankTrainingStatsVO[] sequenceR;
		public RankTrainingStatsVO[] efficiencyR;
	}
}
