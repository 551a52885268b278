/*
 * Request naming the season whose financial data is wanted.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class GetFinancialRequestVO {
		public string id_season;
	}
}
