/*
 * Previous season summary response: a status code plus the summary data.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class LastSeasonSummaryResponseVO
    {
		public int code;
		public SeasonSummaryVO data;
	}
	
}
