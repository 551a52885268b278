/*
 * Financial data response: a status code plus the finance details.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class GetFinancialsResponseVO {
		public int code;
		public FinanceVO data;
	}
}
